// Host stand-in (stubs/): the CAD host is not rebuilt. The types of the document's bars and hooks,
// and the document's reinforcement settings.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Structure
{
    public class RebarHookType : Element
    {
        private RebarHookType(Document document)
            : base(document, BuiltInCategory.OST_Rebar)
        {
        }

        /// <summary>
        /// A standard (style 0) hook of the angle in radians and the line length factor.
        /// </summary>
        public static RebarHookType Create(Document doc, double angle, double multiplier)
        {
            RebarHookType hook = new RebarHookType(doc);
            hook.AddParameter(BuiltInParameter.REBAR_HOOK_ANGLE, StorageType.Double, angle);
            hook.AddParameter(BuiltInParameter.REBAR_HOOK_LINE_LEN_FACTOR, StorageType.Double, multiplier);
            hook.AddParameter(BuiltInParameter.REBAR_HOOK_STYLE, StorageType.Integer, 0);
            return hook;
        }
    }

    public class RebarBarType : Element
    {
        /// <summary>
        /// What is set for each hook type on this bar type: permission, automatic lengths, tangent
        /// length and hook length.
        /// </summary>
        private Dictionary<long, object[]> _Hooks = new Dictionary<long, object[]>();

        private RebarBarType(Document document)
            : base(document, BuiltInCategory.OST_Rebar)
        {
            AddParameter(BuiltInParameter.REBAR_BAR_DIAMETER, StorageType.Double, 0.0);
            AddParameter(BuiltInParameter.REBAR_STANDARD_BEND_DIAMETER, StorageType.Double, 0.0);
            AddParameter(BuiltInParameter.REBAR_STIRRUP_BEND_DIAMETER, StorageType.Double, 0.0);
            AddParameter(BuiltInParameter.REBAR_STANDARD_HOOK_BEND_DIAMETER, StorageType.Double, 0.0);
            AddParameter(BuiltInParameter.REBAR_BAR_DEFORMATION_TYPE, StorageType.Integer, 0);
            AddParameter(BuiltInParameter.REBAR_MATERIAL_PARAM, StorageType.ElementId, ElementId.InvalidElementId);
        }

        public static RebarBarType Create(Document doc)
        {
            return new RebarBarType(doc);
        }

        public void SetHookPermission(ElementId hookTypeId, bool permission)
        {
            Hook(hookTypeId)[0] = permission;
        }

        public void SetAutoCalcHookLengths(ElementId hookTypeId, bool autoCalculated)
        {
            Hook(hookTypeId)[1] = autoCalculated;
        }

        public void SetHookTangentLength(ElementId hookTypeId, double length)
        {
            Hook(hookTypeId)[2] = length;
        }

        public void SetHookLength(ElementId hookTypeId, double length)
        {
            Hook(hookTypeId)[3] = length;
        }

        private object[] Hook(ElementId hookTypeId)
        {
            if (!_Hooks.ContainsKey(hookTypeId.Value))
            {
                _Hooks.Add(hookTypeId.Value, new object[] { false, true, 0.0, 0.0 });
            }
            return _Hooks[hookTypeId.Value];
        }
    }

    /// <summary>
    /// One per document.
    /// </summary>
    public class ReinforcementSettings
    {
        internal ReinforcementSettings()
        {
        }

        public static ReinforcementSettings GetReinforcementSettings(Document doc)
        {
            return doc.Reinforcement;
        }

        public bool RebarShapeDefinesHooks { get; set; }
    }
}
