// Host stand-in (stubs/): the CAD host is not rebuilt. A reinforcing bar of the document, made from
// curves, which it keeps as given, or from a rebar shape, whose centre line it computes from its own
// letter parameters whenever it is read:
// - made, the shape's centre line (with the shape's letter values) is placed in the frame (xVec,
//   yVec, their cross product) so that its box, widened by half the bar diameter on every side,
//   has its lowest corner at origin;
// - when a letter changes, the shape's anchor point keeps its place (see RebarShape).
// The bar's own built-in parameters are read by number: hook types and orientations at both
// ends, layout rule, number of bars, spacing, bar and bend diameter, spiral pitch and height.
// Hooks and bend radii are not drawn. The distribution path runs from the first bar's start
// along the bar plane's normal, spacing times (number - 1) long.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Structure
{
    public class Rebar : Element
    {
        private static readonly BuiltInParameter HookTypeAtStart = (BuiltInParameter)(-1017006);
        private static readonly BuiltInParameter HookTypeAtEnd = (BuiltInParameter)(-1017008);
        private static readonly BuiltInParameter Quantity = (BuiltInParameter)(-1017012);
        private static readonly BuiltInParameter Spacing = (BuiltInParameter)(-1017013);
        private RebarShape _Shape;
        private List<Curve> _Curves;
        private XYZ _Anchor;
        private XYZ _X;
        private XYZ _Y;
        private XYZ _Normal;

        private Rebar(Document document, RebarBarType barType, RebarStyle style)
            : base(document, BuiltInCategory.OST_Rebar)
        {
            BarType = barType;
            AddParameter(HookTypeAtStart, StorageType.ElementId, ElementId.InvalidElementId);
            AddParameter((BuiltInParameter)(-1017007), StorageType.Integer, 0);
            AddParameter(HookTypeAtEnd, StorageType.ElementId, ElementId.InvalidElementId);
            AddParameter((BuiltInParameter)(-1017009), StorageType.Integer, 0);
            AddParameter((BuiltInParameter)(-1017011), StorageType.Integer, 0);
            AddParameter(Quantity, StorageType.Integer, 1);
            AddParameter(Spacing, StorageType.Double, 0.0);
            AddParameter((BuiltInParameter)(-1017037), StorageType.Double, barType.get_Parameter(BuiltInParameter.REBAR_BAR_DIAMETER).AsDouble());
            BuiltInParameter bend = style == RebarStyle.StirrupTie ? BuiltInParameter.REBAR_STIRRUP_BEND_DIAMETER : BuiltInParameter.REBAR_STANDARD_BEND_DIAMETER;
            AddParameter((BuiltInParameter)(-1017038), StorageType.Double, barType.get_Parameter(bend).AsDouble());
            AddParameter((BuiltInParameter)(-1017042), StorageType.Double, 0.0);
            AddParameter((BuiltInParameter)(-1017043), StorageType.Double, 0.0);
        }

        private RebarBarType BarType { get; set; }

        public static Rebar CreateFromRebarShape(Document doc, RebarShape rebarShape, RebarBarType barType, Element host, XYZ origin, XYZ xVec, XYZ yVec)
        {
            Rebar rebar = new Rebar(doc, barType, rebarShape.RebarStyle);
            rebar._Shape = rebarShape;
            foreach (string letter in rebarShape.GetRebarShapeDefinition().Defaults.Keys)
            {
                rebar.AddParameter(letter, null, StorageType.Double, rebarShape.GetParameters(letter)[0].AsDouble());
            }
            rebar._X = XYZ.Unit(xVec);
            rebar._Y = XYZ.Unit(yVec);
            rebar._Normal = XYZ.Cross(rebar._X, rebar._Y);
            List<XYZ> vertices = new List<XYZ>();
            double minX = double.MaxValue, minY = double.MaxValue;
            foreach (Curve curve in rebar.GetShapeCurves(vertices))
            {
                foreach (XYZ p in curve.Tessellate())
                {
                    minX = System.Math.Min(minX, p.X);
                    minY = System.Math.Min(minY, p.Y);
                }
            }
            double r = barType.get_Parameter(BuiltInParameter.REBAR_BAR_DIAMETER).AsDouble() / 2;
            XYZ anchor = vertices[rebarShape.GetRebarShapeDefinition().Anchor];
            rebar._Anchor = XYZ.Add(XYZ.Add(XYZ.Add(origin, rebar._X, anchor.X - minX + r), rebar._Y, anchor.Y - minY + r), rebar._Normal, r);
            return rebar;
        }

        /// <summary>
        /// The bar keeps the curves as given; the hook types of the terminations are set at its
        /// ends.
        /// </summary>
        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, Element host, XYZ norm, IList<Curve> curves, BarTerminationsData terminationsData, bool useExistingShapeIfPossible, bool createNewShape)
        {
            Rebar rebar = new Rebar(doc, barType, style);
            rebar._Curves = new List<Curve>(curves);
            rebar._Normal = XYZ.Unit(norm);
            rebar.SetHookTypeId(0, terminationsData.HookTypeIdAtStart);
            rebar.SetHookTypeId(1, terminationsData.HookTypeIdAtEnd);
            return rebar;
        }

        public void SetHookTypeId(int end, ElementId hookTypeId)
        {
            get_Parameter(end == 0 ? HookTypeAtStart : HookTypeAtEnd).Set(hookTypeId);
        }

        public ElementId GetShapeId()
        {
            return _Shape != null ? _Shape.Id : ElementId.InvalidElementId;
        }

        public override ElementId GetTypeId()
        {
            return BarType.Id;
        }

        public RebarShapeDrivenAccessor GetShapeDrivenAccessor()
        {
            return new RebarShapeDrivenAccessor(this);
        }

        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, MultiplanarOption multiplanarOption, int barPositionIndex)
        {
            if (_Shape == null)
            {
                return new List<Curve>(_Curves);
            }
            List<XYZ> vertices = new List<XYZ>();
            List<Curve> curves = GetShapeCurves(vertices);
            XYZ anchor = vertices[_Shape.GetRebarShapeDefinition().Anchor];
            return curves.ConvertAll(c => c.Map(p => XYZ.Add(XYZ.Add(_Anchor, _X, p.X - anchor.X), _Y, p.Y - anchor.Y)));
        }

        internal Line GetDistributionPath()
        {
            XYZ start = GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0)[0].GetEndPoint(0);
            double length = get_Parameter(Spacing).AsDouble() * (get_Parameter(Quantity).AsInteger() - 1);
            return Line.CreateBound(start, XYZ.Add(start, _Normal, length));
        }

        internal override void Move(XYZ translation)
        {
            if (_Shape == null)
            {
                _Curves = _Curves.ConvertAll(c => c.Map(p => XYZ.Add(p, translation, 1)));
            }
            else
            {
                _Anchor = XYZ.Add(_Anchor, translation, 1);
            }
        }

        private List<Curve> GetShapeCurves(List<XYZ> vertices)
        {
            return _Shape.GetRebarShapeDefinition().GetCurves(letter => GetParameters(letter)[0].AsDouble(), vertices);
        }
    }

    public class RebarShapeDrivenAccessor
    {
        private Rebar _Rebar;

        internal RebarShapeDrivenAccessor(Rebar rebar)
        {
            _Rebar = rebar;
        }

        public Curve GetDistributionPath()
        {
            return _Rebar.GetDistributionPath();
        }
    }

    public class BarTerminationsData
    {
        public BarTerminationsData(Document doc)
        {
        }

        public RebarTerminationOrientation TerminationOrientationAtStart { get; set; }
        public RebarTerminationOrientation TerminationOrientationAtEnd { get; set; }
        public ElementId HookTypeIdAtStart { get; set; } = ElementId.InvalidElementId;
        public ElementId HookTypeIdAtEnd { get; set; } = ElementId.InvalidElementId;
    }

    public enum MultiplanarOption
    {
        IncludeOnlyPlanarCurves
    }
}
