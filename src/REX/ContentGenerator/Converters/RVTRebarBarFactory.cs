/*
 * Turns a REX rebar definition into a Revit Rebar hosted in a given element, and reads existing
 * Revit rebars back into REX contours. CreateRebar resolves the bar type, shape and hook types
 * through the three injected factories. It then either places a shape-driven bar with
 * Rebar.CreateFromRebarShape or, when no supported shape is found, builds the bar from its contour
 * curves. For shape-driven bars, the per-library tables behind GetTransVectorAndRepairDim compare
 * the required dimensions with those of the shape in the document, return an insertion offset and
 * rewrite the required dimensions in place, partly through AnalyzeShapeWithSlantedRebars;
 * ApplyDimension2Rebar then writes those dimensions to the new bar. GetRebarContour uses the
 * nested REXArbitraryRebar, which reads parameters, fits a plane and converts segments to rebuild
 * a bar's centerline as a Contour_3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using REX.ContentGenerator.Structure;
using REX.ContentGenerator.Revit;
using REX.ContentGenerator;
using REX.Common.Geometry;
using REX.Common.Revit.Geometry;


namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Keeps only the settings and the three factories handed to its constructor. Every call reads
    /// the document from _Settings.RevitDocument at the time of the call, so nothing
    /// document-specific is cached between calls.
    /// </summary>
    internal class RVTRebarBarFactory
    {
        /// <summary>
        /// ShapeFactory has two roles here. GetElement finds or creates the RebarShape element for
        /// a REX shape. GetFamily reads an existing RebarShape back into a
        /// REXFamilyType_RebarShape, whose dimensions CreateRebar compares with the required ones.
        /// </summary>
        private RVTRebarShapeFactory ShapeFactory;
        /// <summary>
        /// Consulted only when the REX bar type does not already carry a RebarBarType element; a
        /// null result from it makes CreateRebar return null before anything is created.
        /// </summary>
        private RVTRebarBarTypeFactory BarTypeFactory;
        /// <summary>
        /// Consulted at most once per bar end: only for an end whose angle is not EHookAngles.none
        /// and whose REX hook has no RebarHookType element yet.
        /// </summary>
        private RVTRebarHookFactory HookFactory;

        /// <summary>
        /// Supplies the document, every unit conversion (GetInterfaceFromBase, GetUnitCoeff) and
        /// the RebarPostGenerateCorrection switch read twice in CreateRebar.
        /// </summary>
        private RvtConversionSettings _Settings;

        /// <summary>
        /// Read from the document's ReinforcementSettings on each access, not cached. CreateRebar
        /// checks it once per hooked end and writes the hook-orientation parameter only while it is
        /// false.
        /// </summary>
        protected bool RebarShapeDefinesHooks
        {
            get
            {
                return Autodesk.Revit.DB.Structure.ReinforcementSettings.GetReinforcementSettings(this._Settings.RevitDocument).RebarShapeDefinesHooks;
            }
        }

        /// <summary>
        /// Stores the references as given, without checks. A null factory or settings object shows
        /// up only later, as an exception inside CreateRebar, whose catch turns it into a null
        /// result.
        /// </summary>
        public RVTRebarBarFactory(RvtConversionSettings Settings, RVTRebarShapeFactory rShapeFactory, RVTRebarBarTypeFactory rBarTypeFactory,
                                  RVTRebarHookFactory rHookFactory)
        {
            this._Settings = Settings;

            ShapeFactory = rShapeFactory;
            BarTypeFactory = rBarTypeFactory;
            HookFactory = rHookFactory;
        }

        /// <summary>
        /// Returns null for a null definition, when no bar type can be found, for Round or Spiral
        /// without a usable shape, and on any exception; a bar made before the exception is
        /// deleted again.
        /// </summary>
        public Autodesk.Revit.DB.Structure.Rebar CreateRebar(REXFamilyType_Rebar rebar, Element host)
        {
            // Declared before the try so the catch can still reach a bar created by
            // CreateFromRebarShape. That bar is deleted if any later step throws: dimension
            // writing, regeneration, moving or hook setup.
            Rebar revitRebar = null;
            try
            {
                if (rebar == null)
                {
                    return null;
                }

                Element element;
                // A bar type already resolved on the REX definition is used as is. The factory
                // lookup below runs only when that Element is missing or is not a RebarBarType.
                Autodesk.Revit.DB.Structure.RebarBarType DBBarType = rebar.BarType.Element as Autodesk.Revit.DB.Structure.RebarBarType;
                if (DBBarType == null)
                {
                    element = BarTypeFactory.GetElement(rebar.BarType, ECategoryType.REBAR_BARTYPE, true, true);
                    if (element == null)
                    {
                        return null;
                    }
                    DBBarType = element as Autodesk.Revit.DB.Structure.RebarBarType;
                }

                Autodesk.Revit.DB.Structure.RebarShape DBShape = null;
                // An empty shape code skips the shape lookup and leaves DBShape null. Such a bar
                // then goes to the curve-based branch, because "" is neither "Round" nor "Spiral".
                if (rebar.Shape.Parameters.Code != "")
                {
                    // UpdateHooks runs first because it may swap rebar.HookStart.Element and
                    // rebar.HookEnd.Element and rewrite their angles and orientations. The hook
                    // elements attached to the shape copy below and the hook-type lookup further
                    // down both see the updated ends.
                    UpdateHooks(rebar);
                    // hooks adding
                    REXFamilyType_RebarShape rebarShape = new REXFamilyType_RebarShape(rebar.Shape);
                    // The hook elements travel on the copied shape's parameters, so
                    // ShapeFactory.GetElement receives them along with the shape it matches or
                    // creates; a null hook element is passed on as null.
                    rebarShape.Parameters.hookStartObject = rebar.HookStart.Element;
                    rebarShape.Parameters.hookEndObject = rebar.HookEnd.Element;

                    // The cast yields null when the factory returns nothing or an element that is
                    // not a RebarShape. A null DBShape sends the bar to the curve branch or, for
                    // "Round" and "Spiral", to a null result.
                    element = ShapeFactory.GetElement(rebarShape, ECategoryType.REBAR_SHAPE, false, true);
                    DBShape = element as Autodesk.Revit.DB.Structure.RebarShape;
                }

                Autodesk.Revit.DB.Structure.RebarHookType DBHookStart, DBHookEnd;

                // handling of DBHook
                DBHookStart = rebar.HookStart.Element as Autodesk.Revit.DB.Structure.RebarHookType;
                DBHookEnd = rebar.HookEnd.Element as Autodesk.Revit.DB.Structure.RebarHookType;
                // Each end is resolved independently. An existing RebarHookType on the REX hook
                // wins; otherwise a hook type is fetched only if the angle is set. An end with
                // angle none and no element keeps a null hook, and no hook type is set on the bar
                // for it later.
                if (rebar.HookStart.Parameters.Angle != EHookAngles.none && DBHookStart == null)
                {
                    element = HookFactory.GetElement(rebar.HookStart, ECategoryType.REBAR_HOOK, true, true);
                    DBHookStart = element as Autodesk.Revit.DB.Structure.RebarHookType;
                }
                if (rebar.HookEnd.Parameters.Angle != EHookAngles.none && DBHookEnd == null)
                {
                    element = HookFactory.GetElement(rebar.HookEnd, ECategoryType.REBAR_HOOK, true, true);
                    DBHookEnd = element as Autodesk.Revit.DB.Structure.RebarHookType;
                }

                // making of Rebars
                if (DBShape != null && IsShapeSupported(rebar.Shape))
                {
                    // The shape as stored in the document gives the existing dimensions. They can
                    // differ from the required dimensions in rebar.Shape when the matched shape
                    // was made for other sizes, and that difference drives the placement offset
                    // computed below.
                    REXFamilyType_RebarShape shape = ShapeFactory.GetFamily(DBShape, ECategoryType.REBAR_SHAPE, true) as REXFamilyType_RebarShape;
                    List<REXxyz> localContour = rebar.GetContourLoc();
                    // Componentwise minimum, not necessarily a contour point: local points
                    // (0,0,0), (2,1,0) and (1,-3,0) give (0,-3,0).
                    REXxyz minXYZ = GetMinXYZ(localContour);
                    // Besides returning the offset, this call rewrites fields of
                    // rebar.Shape.Parameters.Dimensions for several codes. It has to run before
                    // ApplyDimension2Rebar, which copies those same dimension values onto the
                    // created bar.
                    REXxyz Vector = GetTransVectorAndRepairDim(rebar.Shape.Parameters.Dimensions, shape.Parameters.Dimensions, rebar.BarType, rebar.Shape.Parameters.DBName, rebar.Shape.Parameters.Code, localContour);

                    // Used only when RebarPostGenerateCorrection is on. The bar is created shifted
                    // by minus this vector and moved back by it after its dimensions are set. For
                    // a target (5,2,1) the bar is created at (1005,1002,10001), then MoveElement
                    // by (-1000,-1000,-10000) returns it to (5,2,1).
                    XYZ sourceLocation = new XYZ(-1000, -1000, -10000);
                    // The insertion point is the contour's local minimum plus the per-code offset,
                    // mapped into global coordinates with the bar's local transform Trans3D_Loc;
                    // values are still in base units here.
                    double[] relocationPoint = REXGeometry.TransformSinglePt2Global((minXYZ + Vector).getDblArray(), rebar.Trans3D_Loc);
                    double[] basisX; 
                    double[] basisY;
                    // The local X and Y axes, turned by Trans3D_Loc into global directions, fix
                    // the shape's in-plane orientation for CreateFromRebarShape. As directions
                    // they are not unit-converted, unlike the location.
                    basisX = new double[] { 1, 0, 0 };
                    basisY = new double[] { 0, 1, 0 };
                    basisX = REXGeometry.TransformVector2Global(basisX, rebar.Trans3D_Loc);
                    basisY = REXGeometry.TransformVector2Global(basisY, rebar.Trans3D_Loc);
                    // Only the point goes through GetInterfaceFromBase with "UC_StructureDim",
                    // coordinate by coordinate.
                    XYZ rebarLocation = GetPointAndTransform(relocationPoint);
                    if(this._Settings.RebarPostGenerateCorrection)
                    {
                        rebarLocation = new XYZ(rebarLocation.X - sourceLocation.X, rebarLocation.Y - sourceLocation.Y, rebarLocation.Z - sourceLocation.Z);
                    }

                    // A null return skips every edit below and is returned as is. If this call
                    // throws, revitRebar is still null, so the catch has nothing to delete.
                    revitRebar = Rebar.CreateFromRebarShape(_Settings.RevitDocument, DBShape, DBBarType, host, rebarLocation, new XYZ(basisX[0], basisX[1], basisX[2]), new XYZ(basisY[0], basisY[1], basisY[2]));
                    // The document is regenerated before any parameter of the new bar is looked up
                    // or changed.
                    _Settings.RevitDocument.Regenerate();

                    if (revitRebar != null)
                    {
                        // "Spiral" bars take radius, height and pitch through their own
                        // parameters. Every other code maps dimension properties onto same-named
                        // bar parameters.
                        if (rebar.Shape.Parameters.Code != "Spiral")
                        {
                            ApplyDimension2Rebar(revitRebar, rebar.Shape.Parameters.Dimensions, rebar.Shape.Parameters.Code, rebar.Shape.Parameters.DBName);
                        }
                        else
                        {
                            ApplySpiralDimensionParameter2Rebar(revitRebar, rebar.SpiralHeight, rebar.SpiralPitch, rebar.Shape.Parameters.Dimensions.R);
                        }

                        // The second regeneration comes after the dimension changes and before the
                        // move, so the bar is moved with its final geometry. The move uses the
                        // same sourceLocation that was subtracted before creation, which cancels
                        // the shift exactly.
                        if (this._Settings.RebarPostGenerateCorrection)
                        {
                            _Settings.RevitDocument.Regenerate();
                            ElementTransformUtils.MoveElement(_Settings.RevitDocument, revitRebar.Id, sourceLocation);
                        }

                        if (DBHookStart != null)
                        {
                            // In SetHookTypeId, index 0 addresses the start of the bar and index 1
                            // its end.
                            revitRebar.SetHookTypeId(0, DBHookStart.Id);
                            if (!RebarShapeDefinesHooks)
                            {
                                BuiltInParameter param = (BuiltInParameter)(-1017007);
                                // At the start, EHookOrient.right maps to 1 and every other
                                // orientation to 3. The value is written through
                                // REXGeometryRvt.SetParameter to the built-in parameter above.
                                int val = rebar.HookStart.Parameters.HookOrient == EHookOrient.right ? 1 : 3;
                                REXGeometryRvt.SetParameter(revitRebar, param, val);
                            }
                        }
                        if (DBHookEnd != null)
                        {
                            revitRebar.SetHookTypeId(1, DBHookEnd.Id);
                            if (!RebarShapeDefinesHooks)
                            {
                                BuiltInParameter param = (BuiltInParameter)(-1017009);
                                // At the end the mapping is mirrored: EHookOrient.left gives 1 and
                                // every other orientation gives 3, whereas at the start right
                                // gives 1.
                                int val = rebar.HookEnd.Parameters.HookOrient == EHookOrient.left ? 1 : 3;
                                REXGeometryRvt.SetParameter(revitRebar, param, val);
                            }
                        }
                    }

                    // Returned even when CreateFromRebarShape gave null.
                    return revitRebar;
                }
                else if (rebar.Shape.Parameters.Code != "Round" && rebar.Shape.Parameters.Code != "Spiral")
                {
                    // Reached when no shape was found or IsShapeSupported rejected it, for any
                    // code except "Round" and "Spiral"; those two fall through to return null
                    // instead. The Stirrup flag selects StirrupTie, otherwise Standard.
                    Autodesk.Revit.DB.Structure.RebarStyle barStyle = rebar.Shape.Parameters.Stirrup ? Autodesk.Revit.DB.Structure.RebarStyle.StirrupTie : Autodesk.Revit.DB.Structure.RebarStyle.Standard;
                    // Only EHookOrient.left yields Left; right and any other value yield Right, at
                    // both ends alike.
                    Autodesk.Revit.DB.Structure.RebarTerminationOrientation startOrient = rebar.HookStart.Parameters.HookOrient == EHookOrient.left ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right;
                    Autodesk.Revit.DB.Structure.RebarTerminationOrientation endOrient = rebar.HookEnd.Parameters.HookOrient == EHookOrient.left ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right;

                    Autodesk.Revit.DB.Structure.BarTerminationsData data = new BarTerminationsData(_Settings.RevitDocument);
                    data.TerminationOrientationAtStart = startOrient;
                    data.TerminationOrientationAtEnd = endOrient;
                    // InvalidElementId in BarTerminationsData marks an end without a hook.
                    data.HookTypeIdAtStart = DBHookStart != null ? DBHookStart.Id : ElementId.InvalidElementId;
                    data.HookTypeIdAtEnd = DBHookEnd != null ? DBHookEnd.Id : ElementId.InvalidElementId;

                    // The bar's plane normal is the Z basis of Trans3D_2D. The curves come from
                    // GetCurveArray(rebar.Contour3D), already converted to interface units.
                    return Rebar.CreateFromCurves(_Settings.RevitDocument, barStyle, DBBarType, host, REXGeometryRvt.DoubleToXYZ(rebar.Trans3D_2D.BasisZ), GetCurveArray(rebar.Contour3D), data, true, true);
                }

            }
            catch 
            {            
                // Any exception ends up here, and the method returns null. A shape-driven bar made
                // before the failure is deleted, so no partly configured bar stays in the
                // document.
                if (revitRebar != null)
                {
                    _Settings.RevitDocument.Delete(revitRebar.Id);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts each contour element, in order, into a bound Revit curve in interface units.
        /// Only line and arc elements produce curves; any other element type is left out, so the
        /// list can be shorter than ElemList.
        /// </summary>
        private List<Curve> GetCurveArray(Contour_3D cont)
        {
            List<Curve> curves = new List<Curve>();
            foreach (ContourElem el in cont.ElemList)
            {
                switch (el.ElemType)
                {
                    case EContElemType.line:
                        {
                            ContourLine line = el as ContourLine;
                            Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(GetAndTransformXYZ(line.Start), GetAndTransformXYZ(line.End));
                            curves.Add(l);
                            break;
                        }
                    case EContElemType.arc:
                        {
                            ContourArc arc = el as ContourArc;
                            // Arc.Create takes two end points and a third point on the arc. The
                            // contour's Middle supplies that third point, so it has to lie on the
                            // arc between Start and End.
                            Autodesk.Revit.DB.Arc a = Autodesk.Revit.DB.Arc.Create(GetAndTransformXYZ(arc.Start), GetAndTransformXYZ(arc.End), GetAndTransformXYZ(arc.Middle));
                            curves.Add(a);
                            break;
                        }
                }
            }
            return curves;
        }

        /// <summary>
        /// Same per-coordinate conversion as GetPointAndTransform, taking an REXxyz instead of a
        /// double array.
        /// </summary>
        private XYZ GetAndTransformXYZ(REXxyz pt)
        {
            double x = this._Settings.GetInterfaceFromBase(pt.x, 1, "UC_StructureDim");
            double y = this._Settings.GetInterfaceFromBase(pt.y, 1, "UC_StructureDim");
            double z = this._Settings.GetInterfaceFromBase(pt.z, 1, "UC_StructureDim");
            return new XYZ(x, y, z);
        }




        #region Update Hooks


        /// <summary>
        /// Copies the shape's hook angles and orientations onto the bar's two hook definitions.
        /// When RVTRebarShapeFactory.HookExChangeNeeded returns true, the ends are crossed: for a
        /// shape with start angle a and end angle b, the bar gets b at its start and a at its end,
        /// and the two hook elements swap places.
        /// </summary>
        private void UpdateHooks(REXFamilyType_Rebar rb)
        {
            bool needExchange;
            if (RVTRebarShapeFactory.HookExChangeNeeded(rb.Shape.Parameters.DBName, rb.Shape.Parameters.Code, out needExchange))
            {
                rb.HookStart.Parameters.Angle = rb.Shape.Parameters.HookEnd;
                // Orientations are crossed only when the out flag needExchange is also set.
                // Otherwise each bar end keeps the orientation it already had while its angle
                // changes.
                if (needExchange)
                {
                    rb.HookStart.Parameters.HookOrient = rb.Shape.Parameters.HookOrientEnd;
                }
                rb.HookEnd.Parameters.Angle = rb.Shape.Parameters.HookStart;
                if (needExchange)
                {
                    rb.HookEnd.Parameters.HookOrient = rb.Shape.Parameters.HookOrientStart;
                }
                // exchange HookType
                object tmp = rb.HookEnd.Element;
                rb.HookEnd.Element = rb.HookStart.Element;
                rb.HookStart.Element = tmp;
            }
            else
            {
                // In the non-crossing case, needExchange instead reverses the shape's own
                // orientations through ReverseHookOrient, which changes rb.Shape.Parameters
                // itself. The lines below then copy the possibly reversed values straight across,
                // start to start and end to end.
                if (needExchange)
                {
                    rb.Shape.Parameters.ReverseHookOrient();
                }
                rb.HookStart.Parameters.Angle = rb.Shape.Parameters.HookStart;
                rb.HookStart.Parameters.HookOrient = rb.Shape.Parameters.HookOrientStart;
                rb.HookEnd.Parameters.Angle = rb.Shape.Parameters.HookEnd;
                rb.HookEnd.Parameters.HookOrient = rb.Shape.Parameters.HookOrientEnd;
            }

        }

        #endregion

        #region ApplyDimension2Rebar, ApplySpiralDimensionParameter2Rebar, GetPointAndTransform, GetMinXYZ

        /// <summary>
        /// Enumerating the dimensions object yields PropertyInfo entries. Each property name is
        /// looked up as a bar parameter, and the first match is set when it stores a double and is
        /// writable. Names without a matching parameter, and parameters of other storage types or
        /// read-only ones, are skipped silently.
        /// </summary>
        private void ApplyDimension2Rebar(Rebar rebar, REXRebarShapeDimensions dim, string code, string dbName)
        {
            foreach (PropertyInfo pInfo in dim)
            {
                Parameter param = null;
                IList<Parameter> parameters = rebar.GetParameters(pInfo.Name);
                if (parameters.Count > 0)
                {
                    param = parameters[0];
                }
                if (param != null && param.StorageType == StorageType.Double && !param.IsReadOnly)
                {
                    // The value is unboxed as double. A property holding another type throws here,
                    // and CreateRebar's catch then deletes the bar and returns null.
                    double value = (double)pInfo.GetValue(dim, null);
                    value = _Settings.GetInterfaceFromBase(value, 1, "UC_StructureDim");
                    param.Set(value);
                }
            }
        }

        /// <summary>
        /// The radius goes to the parameter named "R", and height and pitch go to two built-in
        /// parameters. Each is converted with GetInterfaceFromBase and set only when the parameter
        /// exists on the bar.
        /// </summary>
        private void ApplySpiralDimensionParameter2Rebar(Rebar rebar, double height, double pitch, double radius)
        {
            Parameter param = null;
            IList<Parameter> parameters = rebar.GetParameters("R");
            if (parameters.Count > 0)
            {
                param = parameters[0];
            }
            if (param != null)
            {
                double value = this._Settings.GetInterfaceFromBase(radius, 1, "UC_StructureDim");
                param.Set(value);
            }

            param = rebar.get_Parameter((BuiltInParameter)(-1017043));
            if (param != null)
            {
                double value = this._Settings.GetInterfaceFromBase(height, 1, "UC_StructureDim");
                param.Set(value);
            }

            param = rebar.get_Parameter((BuiltInParameter)(-1017042));
            if (param != null)
            {
                double value = this._Settings.GetInterfaceFromBase(pitch, 1, "UC_StructureDim");
                // After conversion the pitch is raised to at least 0.001, so a zero or tiny pitch
                // such as 0.0004 is written as 0.001.
                if (value < 0.001)  // 1 mm
                {
                    value = 0.001;
                }
                param.Set(value);
            }
        }

        private XYZ GetPointAndTransform(double[] pt)
        {
            double x = this._Settings.GetInterfaceFromBase(pt[0], 1, "UC_StructureDim");
            double y = this._Settings.GetInterfaceFromBase(pt[1], 1, "UC_StructureDim");
            double z = this._Settings.GetInterfaceFromBase(pt[2], 1, "UC_StructureDim");
            return new XYZ(x, y, z);
        }



        /// <summary>
        /// The first point seeds all three components, and later points can only lower them. An
        /// empty list returns the freshly constructed REXxyz untouched.
        /// </summary>
        private REXxyz GetMinXYZ(List<REXxyz> contour)
        {
            REXxyz pt = new REXxyz();

            for(int i = 0; i < contour.Count; i++)
            {
                if(i == 0 || pt.x > contour[i].x)
                {
                    pt.x = contour[i].x;
                }

                if (i == 0 || pt.y > contour[i].y)
                {
                    pt.y = contour[i].y;
                }

                if (i == 0 || pt.z > contour[i].z)
                {
                    pt.z = contour[i].z;
                }
            }

                return pt;

        }

        #endregion

        #region IsShapeSupported

        /// <summary>
        /// Rejects a fixed set of codes per shape library and accepts everything else, including
        /// any library not listed. For example, "29" is rejected in "barlib7_bs" but accepted in
        /// "barlib7_aci". A rejected shape makes CreateRebar build the bar from curves, or return
        /// null for "Round" and "Spiral".
        /// </summary>
        public bool IsShapeSupported(REXFamilyType_RebarShape Shape)
        {
            string db = Shape.Parameters.DBName;
            string code = Shape.Parameters.Code;
            switch (db)
            {
                case "barlib7_nf":
                case "barlib7_ns":
                case "barlib7_iso":

                    if (code == "67" || code == "99-5")
                    {
                        return false;
                    }
                    break;
                case "barlib7_bs":

                    if (code == "14" || code == "67" || code == "29")
                    {
                        return false;
                    }
                    break;

                case "barlib7_aci":

                    if (code == "9")
                    {
                        return false;
                    }
                    break;
                case "barlib7_sabs":
                    if (code == "65")
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        #endregion

        #region GetTransVector
        /// <summary>
        /// Reads the created bar back through GetRebarContour in base units and takes the bounding
        /// boxes of that contour and of the required rebar.Contour3D. It returns the difference of
        /// their minimum corners, converted to interface units; any exception yields (0,0,0).
        /// </summary>
        private XYZ GetTransVector(Rebar revitRebar, REXFamilyType_Rebar rebar)
        {
            try
            {
                REXxyz normal;
                double spacing;
                int count;
                REXxyz distribution;
                Contour_3D cont = GetRebarContour(revitRebar, out normal, out spacing, out count, out distribution);

                BoundingBoxREXxyz boxCreate = GetBoundingBox(cont);
                BoundingBoxREXxyz boxLocal = GetBoundingBox(rebar.Contour3D);

                // Example: a required minimum of (1,2,0) and a created minimum of (0.5,2,0) give
                // (0.5,0,0), the shift that brings the created bar onto the required one.
                REXxyz pt = boxLocal.Min.Subtract(boxCreate.Min);

                return new XYZ(this._Settings.GetInterfaceFromBase(pt.x, 1, "UC_StructureDim"), this._Settings.GetInterfaceFromBase(pt.y, 1, "UC_StructureDim"), this._Settings.GetInterfaceFromBase(pt.z, 1, "UC_StructureDim"));

            }
            catch
            { }
            return new XYZ(0, 0, 0);
        }
        /// <summary>
        /// The box grows from every point returned by GetPointList(true); with no points the new
        /// box is returned as constructed.
        /// </summary>
        private BoundingBoxREXxyz GetBoundingBox(Contour_3D cont)
        {
            BoundingBoxREXxyz box = new BoundingBoxREXxyz();
            List<REXxyz> pts = cont.GetPointList(true);
            foreach (REXxyz pt in pts)
            {
                box.AddPoint(pt);
            }
            return box;
        }

        #endregion


        /// <summary>
        /// Dispatches on the shape library name; "barlib7_nf", "barlib7_ns" and "barlib7_iso" share
        /// one table. Any other name returns a new REXxyz unchanged and leaves the required
        /// dimensions as they are.
        /// </summary>
        private REXxyz GetTransVectorAndRepairDim(REXRebarShapeDimensions requiredShape, REXRebarShapeDimensions existingShape, REXFamilyType_RebarBarType rebarType, string shapeDB, string shapeCode, List<REXxyz> localContour)
        {
            REXxyz Vector = new REXxyz();
            switch (shapeDB)
            {
                case "barlib7_nf":
                case "barlib7_ns":
                case "barlib7_iso":
                    Vector = GetTransVectorAndRepairDimISO(requiredShape, existingShape, rebarType, shapeCode, localContour);
                    break;

                case "barlib7_bs":
                    Vector = GetTransVectorAndRepairDimBS(requiredShape, existingShape, rebarType, shapeCode, localContour);
                    break;

                case "barlib7_aci":
                    Vector = GetTransVectorAndRepairDimACI(requiredShape, existingShape, rebarType, shapeCode, localContour);
                    break;
                case "barlib7_sabs":
                    Vector = GetTransVectorAndRepairDimSABS(requiredShape, existingShape, rebarType, shapeCode, localContour);
                    break;
            }

            return Vector;
        }

        /// <summary>
        /// Starts from an offset of minus half the bar diameter in Y and Z, then sets X, and for
        /// some codes Y, from required-minus-existing dimensions. Codes not listed keep X as
        /// constructed. For code "20" with diameter 0.02, required A 1.2 and existing A 1.0, X
        /// becomes 0.2 - 0.01 = 0.19.
        /// </summary>
        private REXxyz GetTransVectorAndRepairDimSABS(REXRebarShapeDimensions requiredShape, REXRebarShapeDimensions existingShape, REXFamilyType_RebarBarType rebarType, string shapeCode, List<REXxyz> localContour)
        {
            REXxyz Vector = new REXxyz();
            Vector.y = -rebarType.Parameters.BarDiameter / 2;
            Vector.z = -rebarType.Parameters.BarDiameter / 2;
            double sh = rebarType.Parameters.BarDiameter / 2;

            List<REXxyz> _localContour = new List<REXxyz>();
            List<double> reqs = new List<double>();
            List<double> existingParams = new List<double>();

            switch (shapeCode)
            {
                case "20":
                case "32":
                case "33":
                case "34":
                case "35":
                    Vector.x = requiredShape.A - existingShape.A - sh;
                    break;
                // X grows by E - C only when E exceeds C. With diameter 0.02, E 0.5 and C 0.3, X =
                // -0.01 + 0.2 = 0.19; with E no larger than C, X stays -0.01.
                case "36":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    if (requiredShape.E > requiredShape.C)
                    {
                        Vector.x += requiredShape.E - requiredShape.C;
                    }
                    break;
                case "37":
                case "38":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "39":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y = requiredShape.B - existingShape.B - sh;
                    break;
                // The first four contour points, plus the dimensions in the order A, E, D, B, C,
                // go to type "d". The analyzer edits the list in place, and each slot is copied
                // back to the dimension it came from, so the list order must match the assignments
                // below.
                case "42":
                case "41":
                    _localContour = new List<REXxyz>() { localContour[0], localContour[1], localContour[2], localContour[3] };
                    reqs = new List<double>() { requiredShape.A, requiredShape.E, requiredShape.D, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.A, existingShape.E, existingShape.D, existingShape.B, existingShape.C };
                    double _dx, _dy;
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "d", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.E = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    break;
                // F, D and B appear twice to fill the nine slots that type "c" reads. Type "c"
                // rewrites only slots 3 and 7, both holding B and both changed the same way, so
                // copying back slot 3 alone gives B its new value. The repeated F and D slots stay
                // unchanged.
                case "43":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.D, requiredShape.F, requiredShape.B, requiredShape.C, requiredShape.F, requiredShape.D, requiredShape.B, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.D, existingShape.F, existingShape.B, existingShape.C, existingShape.F, existingShape.D, existingShape.B, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.D = reqs[1];
                    requiredShape.F = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.F = reqs[5];
                    requiredShape.D = reqs[6];
                    requiredShape.E = reqs[8];
                    break;
                // Type "e" rewrites slots 1 and 0 (D and E) and returns both corrections. The
                // vertical one is added to the default Y of minus half the diameter.
                case "45":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.E, requiredShape.D, requiredShape.A, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.E, existingShape.D, existingShape.A, existingShape.B, existingShape.C };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "e", out _dx, out _dy);
                    Vector.x = _dx;
							
					requiredShape.E = reqs[0];
					requiredShape.D = reqs[1];
					requiredShape.A = reqs[2];
					requiredShape.B = reqs[3];
                    Vector.x = _dx;
                    Vector.y += _dy;
                    break;
                // X combines the change in A with the change in GeneralFunctions.Pitagoras of B
                // and D, less half the diameter; Y keeps its default.
                case "48":
                    Vector.x = requiredShape.A - existingShape.A + GeneralFunctions.Pitagoras(requiredShape.B, requiredShape.D) - GeneralFunctions.Pitagoras(existingShape.B, existingShape.D) - sh;
                    break;
                // The first four points are passed in reverse order for type "b". Type "b"
                // rewrites slots 5, 0, 1 and 4, which hold E, D, F and G here.
                case "49":
                    _localContour = new List<REXxyz>() { localContour[3], localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.D, requiredShape.F, requiredShape.A, requiredShape.C, requiredShape.G, requiredShape.E, requiredShape.B };
                    existingParams = new List<double>() { existingShape.D, existingShape.F, existingShape.A, existingShape.C, existingShape.G, existingShape.E, existingShape.B };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "b", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.D = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.A = reqs[2];
                    requiredShape.C = reqs[3];
                    requiredShape.G = reqs[4];
                    requiredShape.E = reqs[5];
                    requiredShape.B = reqs[6];
                    break;
                case "51":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "52":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "53":
                    Vector.x = requiredShape.A - existingShape.A - sh;
                    break;
                case "54":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y = requiredShape.C - existingShape.C - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "55":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "60":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y += requiredShape.A - existingShape.A;
                    break;
                // Type "a2" rewrites only slots 2 and 1, which hold B and D, so only those two are
                // copied back.
                case "62":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.C, requiredShape.D, requiredShape.B, requiredShape.A };
                    existingParams = new List<double>() { existingShape.C, existingShape.D, existingShape.B, existingShape.A};
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "a2", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.B = reqs[2];
                    requiredShape.D = reqs[1];
                    break;
                case "72":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "73":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    if (requiredShape.E > requiredShape.B)
                    {
                        Vector.x += requiredShape.E - requiredShape.B;
                    }
                    break;
                case "74":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y += requiredShape.A - existingShape.A;
                    break;
                case "75":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    if (requiredShape.E > requiredShape.C)
                    {
                        Vector.x += requiredShape.E - requiredShape.C;
                    }
                    break;
                // Uses the larger of B and D for X and the larger of A and C for Y. Y subtracts
                // the full diameter and replaces the default instead of adding to it.
                case "85":
                    Vector.x = Math.Max(requiredShape.B, requiredShape.D) - Math.Max(existingShape.B, existingShape.D) - rebarType.Parameters.BarDiameter / 2;
                    Vector.y = Math.Max(requiredShape.A, requiredShape.C) - Math.Max(existingShape.A, existingShape.C) - rebarType.Parameters.BarDiameter;
                    break;
            }

            return Vector;
        }

        /// <summary>
        /// Same layout as the other tables: Y and Z default to minus half the diameter, and X comes
        /// from the code. For code "1" with diameter 0.02, required B 0.8 and existing B 0.6, X =
        /// 0.2 - 0.01 = 0.19.
        /// </summary>
        private REXxyz GetTransVectorAndRepairDimACI(REXRebarShapeDimensions requiredShape, REXRebarShapeDimensions existingShape, REXFamilyType_RebarBarType rebarType, string shapeCode, List<REXxyz> localContour)
        {
            REXxyz Vector = new REXxyz();
            Vector.y = -rebarType.Parameters.BarDiameter / 2;
            Vector.z = -rebarType.Parameters.BarDiameter / 2;
            double sh = rebarType.Parameters.BarDiameter / 2;

            double _dx, _dy;
            List<REXxyz> _localContour = new List<REXxyz>();
            List<double> reqs = new List<double>();
            List<double> existingParams = new List<double>();

            switch (shapeCode)
            {
                case "1":
                case "2":
                case "24":
                case "T9":
                case "T17":
                case "T5":
                    Vector.x = requiredShape.B - existingShape.B - sh;
                    break;
                // Type "c" rewrites slots 3 and 7, here C and E. H fills slots 1 and 6 and is
                // assigned twice below, with the slot 6 value kept; type "c" changes neither slot.
                case "3":
                case "4":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.B, requiredShape.H, requiredShape.K, requiredShape.C, requiredShape.D, requiredShape.J, requiredShape.H, requiredShape.E, requiredShape.F };
                    existingParams = new List<double>() { existingShape.B, existingShape.H, existingShape.K, existingShape.C, existingShape.D, existingShape.J, existingShape.H, existingShape.E, existingShape.F };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.B = reqs[0];
                    requiredShape.H = reqs[1];
                    requiredShape.K = reqs[2];
                    requiredShape.C = reqs[3];
                    requiredShape.D = reqs[4];
                    requiredShape.J = reqs[5];
                    requiredShape.H = reqs[6];
                    requiredShape.E = reqs[7];
                    requiredShape.F = reqs[8];
                    break;
                // Type "i" rewrites only slot 3, which holds C here; the other four are copied
                // back unchanged.
                case "5":
                case "6":
                case "5A":
                case "6A":
                case "27":
                case "33":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.B, requiredShape.F, requiredShape.H, requiredShape.C, requiredShape.D };
                    existingParams = new List<double>() { existingShape.B, existingShape.F, existingShape.H, existingShape.C, existingShape.D };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "i", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.B = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.H = reqs[2];
                    requiredShape.C = reqs[3];
                    requiredShape.D = reqs[4];
                    break;
                // Reverse point order. Type "b2" rewrites slot 5 from slots 2 and 0, then slot 0
                // from slots 6 and the new slot 5. H and K each appear twice, and because the
                // later assignments below win, H ends with slot 5 and K with slot 4.
                case "7":
                    _localContour = new List<REXxyz>() { localContour[3], localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.H, requiredShape.K, requiredShape.C, requiredShape.D, requiredShape.K, requiredShape.H, requiredShape.E };
                    existingParams = new List<double>() { existingShape.H, existingShape.K, existingShape.C, existingShape.D, existingShape.K, existingShape.H, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "b2", out _dx, out _dy);
                    Vector.x = _dx;
					requiredShape.H = reqs[0];
					requiredShape.K = reqs[1];
					requiredShape.C = reqs[2];
					requiredShape.D = reqs[3];
					requiredShape.K = reqs[4];
					requiredShape.H = reqs[5];
					requiredShape.E = reqs[6];
                    break;
                case "8":
                    Vector.x = requiredShape.B - existingShape.B - sh;
                    break;
                // X is the change in R alone. Y is overwritten with the larger of the A and C
                // changes, dropping the half-diameter default.
                case "10":
                    Vector.x = requiredShape.R - existingShape.R;
                    Vector.y = Math.Max(requiredShape.A - existingShape.A, requiredShape.C - existingShape.C);
                    break;
                // A reversed copy of the whole contour goes to type "e". Its horizontal result is
                // replaced by -sh a few lines down, while its vertical result is added to Y.
                case "12":
                case "16":
                    _localContour = new List<REXxyz>(localContour);
                    _localContour.Reverse();
                    reqs = new List<double>() { requiredShape.K, requiredShape.H, requiredShape.D, requiredShape.C, requiredShape.B };
                    existingParams = new List<double>() { existingShape.K, existingShape.H, existingShape.D, existingShape.C, existingShape.B };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "e", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.K = reqs[0];
                    requiredShape.H = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.C = reqs[3];
                    Vector.x = -sh;
                    Vector.y += _dy;
                    break;
                case "14":
                    Vector.x = - sh;
                    break;
                case "17":
                case "S1":
                case "S2":
                case "S3":
                case "S4":
                case "S5":
                case "S6":
                case "S7":
                case "S8":
                case "S9":
                case "S10":
                case "S11":
                case "21":
                case "17A":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                // X follows the change in B less half the diameter; Y adds the change in C to its
                // default.
                case "18":
                    Vector.x = requiredShape.B - existingShape.B - sh;
                    Vector.y += requiredShape.C - existingShape.C;
                    break;
                // Type "j" rewrites slots 5, 0, 3, 1 and 4 and returns a vertical correction that
                // is added to Y. H (slots 0 and 5) and K (slots 1 and 4) are each assigned twice
                // below, so the slot 5 and slot 4 values are kept.
                case "19":
                    _localContour = new List<REXxyz>() { localContour[0], localContour[1], localContour[2], localContour[3] };
                    reqs = new List<double>() { requiredShape.H, requiredShape.K, requiredShape.B, requiredShape.C, requiredShape.K, requiredShape.H, requiredShape.D };
                    existingParams = new List<double>() { existingShape.H, existingShape.K, existingShape.B, existingShape.C, existingShape.K, existingShape.H, existingShape.D };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "j", out _dx, out _dy);
                    Vector.x = _dx;
                    Vector.y += _dy;
                    requiredShape.H = reqs[0];
                    requiredShape.K = reqs[1];
                    requiredShape.B = reqs[2];
                    requiredShape.C = reqs[3];
                    requiredShape.K = reqs[4];
                    requiredShape.H = reqs[5];
                    requiredShape.D = reqs[6];
                    break;
                // Same dimension order as "7", but with points in forward order and type "j2",
                // which rewrites slots 3, 0 and 5. With the double assignments below, H ends with
                // slot 5 and K with slot 4.
                case "7A":
                    _localContour = new List<REXxyz>() { localContour[0], localContour[1], localContour[2], localContour[3] };
                    reqs = new List<double>() { requiredShape.H, requiredShape.K, requiredShape.C, requiredShape.D, requiredShape.K, requiredShape.H, requiredShape.E };
                    existingParams = new List<double>() { existingShape.H, existingShape.K, existingShape.C, existingShape.D, existingShape.K, existingShape.H, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "j2", out _dx, out _dy);
                    Vector.x = _dx;
                    Vector.y += _dy;
					requiredShape.H = reqs[0];
					requiredShape.K = reqs[1];
					requiredShape.C = reqs[2];
					requiredShape.D = reqs[3];
					requiredShape.K = reqs[4];
					requiredShape.H = reqs[5];
					requiredShape.E = reqs[6];
                    break;
                case "20":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y = requiredShape.D - existingShape.D - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "22":
                case "23":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.B, requiredShape.H, requiredShape.Z, requiredShape.C, requiredShape.D, requiredShape.R, requiredShape.K, requiredShape.E, requiredShape.F };
                    existingParams = new List<double>() { existingShape.B, existingShape.H, existingShape.Z, existingShape.C, existingShape.D, existingShape.R, existingShape.K, existingShape.E, existingShape.F };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.B = reqs[0];
                    requiredShape.H = reqs[1];
                    requiredShape.Z = reqs[2];
                    requiredShape.C = reqs[3];
                    requiredShape.D = reqs[4];
                    requiredShape.R = reqs[5];
                    requiredShape.K = reqs[6];
                    requiredShape.E = reqs[7];
                    requiredShape.F = reqs[8];
                    break;
                case "T1":
                case "T2":
                case "41":
                case "43":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y += requiredShape.C - existingShape.C;
                    break;
                case "T6":
                    // X is built with +=: first the change in C less half the diameter, then
                    // another half diameter off when E is at most C. When E exceeds C, X is
                    // instead replaced outright by E minus the existing C. Y adds the change in D
                    // less half the diameter.
                    Vector.x += requiredShape.C - existingShape.C - sh; //C1
                    if (requiredShape.E <= requiredShape.C)
                    {
                        Vector.x -= rebarType.Parameters.BarDiameter / 2;
                    }
                    else
                    {
                        Vector.x = requiredShape.E - existingShape.C; //C2
                    }
                    Vector.y += requiredShape.D - existingShape.D - sh;
                    break;
                case "T7":
                case "T8":
                    // X is minus the full diameter and Y adds the change in H.
                    double a = GeneralFunctions.Pitagoras(requiredShape.D, requiredShape.H);
                    Vector.x = -rebarType.Parameters.BarDiameter;
                    Vector.y += requiredShape.H - existingShape.H;
                    break;
                case "42":
                    Vector.x = -rebarType.Parameters.BarDiameter;
                    break;
            }
            return Vector;
        }

        /// <summary>
        /// Same defaults as the other tables: minus half the diameter in Y and Z, with X and
        /// sometimes Y set per code. For code "00" with diameter 0.02, required A 1.5 and existing
        /// A 1.2, X = 0.3 - 0.01 = 0.29.
        /// </summary>
        private REXxyz GetTransVectorAndRepairDimBS(REXRebarShapeDimensions requiredShape, REXRebarShapeDimensions existingShape, REXFamilyType_RebarBarType rebarType, string shapeCode, List<REXxyz> localContour)
        {
            REXxyz Vector = new REXxyz();
            Vector.y = -rebarType.Parameters.BarDiameter / 2;
            Vector.z = -rebarType.Parameters.BarDiameter / 2;
            double sh = rebarType.Parameters.BarDiameter / 2;
            double _dx, _dy, a, b, c;

            List<REXxyz> _localContour = new List<REXxyz>();
            List<double> reqs = new List<double>();
            List<double> existingParams = new List<double>();

            switch (shapeCode)
            {
                case "00":
                    Vector.x = requiredShape.A - existingShape.A - sh;
                    break;
                case "11":
                case "12":
                    Vector.x = requiredShape.B - existingShape.B - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "13":
                    Vector.x = Math.Max(requiredShape.A, requiredShape.C) - Math.Max(existingShape.C, existingShape.A) - rebarType.Parameters.BarDiameter / 2;
                    break;
                // C and A are taken from the contour itself: C is the X span from point 0 to point
                // 1, and A is the length from point 1 to point 2. X then adds the excess of
                // Pitagoras(A, B) over C, when there is one.
                case "14":
                    requiredShape.C = localContour[1].x - localContour[0].x;
                    requiredShape.A = (localContour[2] - localContour[1]).GetLength();
                    Vector.x = requiredShape.C - existingShape.C;
                    double diagonal = GeneralFunctions.Pitagoras(requiredShape.A, requiredShape.B);
                    if (diagonal > requiredShape.C)
                    {
                        Vector.x += diagonal - requiredShape.C;
                    }
                    break;
                case "15":
                    // Reversed first three points go to type "a", which rewrites slots 0 and 1,
                    // here B and D.
                    _localContour = new List<REXxyz>() { localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.B, requiredShape.D, requiredShape.A };
                    existingParams = new List<double>() { existingShape.B, existingShape.D, existingShape.A };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "a", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.B = reqs[0];
                    requiredShape.D = reqs[1];
                    break;
                case "21":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "22":
                    Vector.x = Math.Max(requiredShape.B, requiredShape.D) - Math.Max(existingShape.B, existingShape.D) - rebarType.Parameters.BarDiameter / 2;
                    Vector.y = Math.Max(requiredShape.A, requiredShape.C) - Math.Max(existingShape.A, existingShape.C) - rebarType.Parameters.BarDiameter;
                    break;
                case "23":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y = requiredShape.C - existingShape.C - rebarType.Parameters.BarDiameter / 2;
                    break;
                // The square root of B*B - D*D is NaN when D exceeds B, and that NaN passes on
                // into X and the placement point.
                case "24":
                    a = Math.Sqrt(requiredShape.B * requiredShape.B - requiredShape.D * requiredShape.D);
                    Vector.x = a - existingShape.E + requiredShape.A - existingShape.A - sh;
                    break;

                case "25":
                    _localContour = new List<REXxyz>() { localContour[3], localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.C, requiredShape.F, requiredShape.A, requiredShape.E, requiredShape.J, requiredShape.D, requiredShape.B };
                    existingParams = new List<double>() { existingShape.C, existingShape.F, existingShape.A, existingShape.E, existingShape.J, existingShape.D, existingShape.B };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "b", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.C = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.A = reqs[2];
                    requiredShape.E = reqs[3];
                    requiredShape.J = reqs[4];
                    requiredShape.D = reqs[5];
                    requiredShape.B = reqs[6];
                    break;

                case "26":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.E, requiredShape.D, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.A, existingShape.E, existingShape.D, existingShape.B, existingShape.C };
                    // Type "d" rewrites only slot 3, which is B here; the other slots are copied
                    // back unchanged.
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "d", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.E = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    break;


                case "44":
                    Vector.x = requiredShape.A - existingShape.A - sh;
                    break;

                case "46":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.D, requiredShape.F, requiredShape.B, requiredShape.C, requiredShape.F, requiredShape.D, requiredShape.B, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.D, existingShape.F, existingShape.B, existingShape.C, existingShape.F, existingShape.D, existingShape.B, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.D = reqs[1];
                    requiredShape.F = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.F = reqs[5];
                    requiredShape.D = reqs[6];
                    requiredShape.E = reqs[8];
                    break;

                case "27":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.E, requiredShape.D, requiredShape.A, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.E, existingShape.D, existingShape.A, existingShape.B, existingShape.C };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "e", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.E = reqs[0];
                    requiredShape.D = reqs[1];
                    requiredShape.A = reqs[2];
                    requiredShape.B = reqs[3];
                    Vector.x = _dx;
                    Vector.y += _dy;
                    break;
                case "28":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.E, requiredShape.D, requiredShape.A, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.E, existingShape.D, existingShape.A, existingShape.B, existingShape.C };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "f", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.E = reqs[0];
                    requiredShape.D = reqs[1];
                    requiredShape.A = reqs[2];
                    requiredShape.B = reqs[3];
                    Vector.x = _dx;
                    Vector.y += _dy;
                    break;
                // X takes the larger of two candidate offsets and Y stays at its default. As in
                // "24", the square root is NaN when D exceeds B.
                case "29":
                    a = Math.Sqrt(requiredShape.B * requiredShape.B - requiredShape.D * requiredShape.D) - existingShape.F + requiredShape.C - existingShape.C;
                    b = requiredShape.A - existingShape.A;
                    Vector.x = Math.Max(a, b);
                    break;
                case "31":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "32":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y = requiredShape.D - existingShape.D + requiredShape.B - existingShape.B - sh;
                    break;
                case "33":
                    // The added term, used only when C exceeds A, is C minus the existing A.
                    Vector.x = requiredShape.A - existingShape.A;
                    if (requiredShape.C > requiredShape.A)
                    {
                        Vector.x += requiredShape.C - existingShape.A;
                    }
                    break;
                case "34":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.F, requiredShape.D, requiredShape.B, requiredShape.C, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.F, existingShape.D, existingShape.B, existingShape.C, existingShape.E };
                    // Type "g" needs five contour points. It rewrites slot 3 (B) and returns
                    // horizontal and vertical corrections; the vertical one is added to Y.
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "g", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.E = reqs[5];
                    Vector.x = _dx;
                    Vector.y += _dy;
                    break;
                case "35":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.F, requiredShape.D, requiredShape.B, requiredShape.C, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.F, existingShape.D, existingShape.B, existingShape.C, existingShape.E };
                    // Type "h" uses the same horizontal formula as "g" but returns a vertical
                    // correction of 0, so Y keeps its default.
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "h", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.E = reqs[5];
                    Vector.x = _dx;
                    Vector.y += _dy;
                    break;
                case "36":
                    // The deflection is pi minus the GetAngle value at contour point 3; E is
                    // shortened by its cosine times the diameter. This case needs at least five
                    // contour points.
                    double deflection = Math.PI - GeneralFunctions.GetAngle(localContour[2], localContour[3], localContour[4]);
                    requiredShape.E = requiredShape.E - Math.Cos(deflection) * rebarType.Parameters.BarDiameter;
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "41":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "51":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y += requiredShape.B - existingShape.B;
                    break;
                case "56":
                    // Needs at least six contour points. D becomes sqrt((x3 - x4)^2 + B^2) from
                    // the contour, and A becomes |x5 - x4|. Y ends a full diameter below zero: the
                    // default half plus another sh.
                    requiredShape.D = Math.Sqrt((localContour[3].x - localContour[4].x) * (localContour[3].x - localContour[4].x) + requiredShape.B * requiredShape.B);
                    requiredShape.A = Math.Abs(localContour[5].x - localContour[4].x);
                    Vector.x = -rebarType.Parameters.BarDiameter;
                    Vector.y -= sh;
                    break;
                case "63":
                    Vector.x = -rebarType.Parameters.BarDiameter;
                    Vector.y += requiredShape.A - existingShape.A;
                    break;
                case "64":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    // X grows by E - C only when E exceeds C, and Y drops another half diameter
                    // below its default.
                    if (requiredShape.E > requiredShape.C)
                    {
                        Vector.x += requiredShape.E - requiredShape.C;
                    }
                    Vector.y -= sh;
                    break;

            }
            return Vector;

        }

        /// <summary>
        /// Table for "barlib7_nf", "barlib7_ns" and "barlib7_iso", with the same half-diameter
        /// defaults in Y and Z. It also holds the only offsets for "Round" and "Spiral".
        /// </summary>
        private REXxyz GetTransVectorAndRepairDimISO(REXRebarShapeDimensions requiredShape, REXRebarShapeDimensions existingShape, REXFamilyType_RebarBarType rebarType, string shapeCode, List<REXxyz> localContour)
        {
            REXxyz Vector = new REXxyz();
            Vector.y = -rebarType.Parameters.BarDiameter / 2;
            Vector.z = -rebarType.Parameters.BarDiameter / 2;
            double sh = rebarType.Parameters.BarDiameter / 2;
            double a, b, c, _dx, _dy;

            List<REXxyz> _localContour = new List<REXxyz>();
            List<double> reqs = new List<double>();
            List<double> existingParams = new List<double>();

            switch (shapeCode)
            {
                case "00":
                    Vector.x = requiredShape.A - existingShape.A - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "11":
                case "12":
                    Vector.x = requiredShape.A - existingShape.A - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "13":
                    Vector.x = Math.Max(requiredShape.A, requiredShape.C) - Math.Max(existingShape.C, existingShape.A) - rebarType.Parameters.BarDiameter / 2;
                    break;
                case "15":
                    // Reversed first three points go to type "a", which rewrites slots 0 and 1,
                    // here C and D.
                    _localContour = new List<REXxyz>() { localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.C, requiredShape.D, requiredShape.A };
                    existingParams = new List<double>() { existingShape.C, existingShape.D, existingShape.A };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "a", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.C = reqs[0];
                    requiredShape.D = reqs[1];
                    break;
                case "21":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;

                case "25":
                    // Reversed first four points go to type "b", which rewrites slots 5, 0, 1 and
                    // 4, here E, D, F and G.
                    _localContour = new List<REXxyz>() { localContour[3], localContour[2], localContour[1], localContour[0] };
                    reqs = new List<double>() { requiredShape.D, requiredShape.F, requiredShape.A, requiredShape.B, requiredShape.G, requiredShape.E, requiredShape.C };
                    existingParams = new List<double>() { existingShape.D, existingShape.F, existingShape.A, existingShape.B, existingShape.G, existingShape.E, existingShape.C };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "b", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.D = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.A = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.G = reqs[4];
                    requiredShape.E = reqs[5];
                    requiredShape.C = reqs[6];
                    break;

                case "26":
                    _localContour = new List<REXxyz>() { localContour[0], localContour[1], localContour[2], localContour[3] };
                    reqs = new List<double>() { requiredShape.A, requiredShape.E, requiredShape.D, requiredShape.B, requiredShape.C };
                    existingParams = new List<double>() { existingShape.A, existingShape.E, existingShape.D, existingShape.B, existingShape.C };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "d", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.E = reqs[1];
                    requiredShape.D = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    break;


                case "44":
                    Vector.x = requiredShape.A - existingShape.A - sh;
                    break;

                case "46":
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.D, requiredShape.F, requiredShape.B, requiredShape.C, requiredShape.F, requiredShape.D, requiredShape.B, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.D, existingShape.F, existingShape.B, existingShape.C, existingShape.F, existingShape.D, existingShape.B, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.D = reqs[1];
                    requiredShape.F = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.F = reqs[5];
                    requiredShape.D = reqs[6];
                    requiredShape.E = reqs[8];
                    break;
                case "33":
                    // X starts from the change in C less half the diameter. When A exceeds C, it
                    // adds A minus the existing C.
                    Vector.x = requiredShape.C - existingShape.C - sh;
                    if (requiredShape.A > requiredShape.C)
                    {
                        Vector.x += requiredShape.A - existingShape.C;
                    }
                    break;
                case "31":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "41":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "46A":
                    // Type "c" rewrites slots 3 and 7, here B and D. All nine slots hold distinct
                    // dimensions, and all are copied back.
                    _localContour = new List<REXxyz>(localContour);
                    reqs = new List<double>() { requiredShape.A, requiredShape.F, requiredShape.K, requiredShape.B, requiredShape.C, requiredShape.J, requiredShape.G, requiredShape.D, requiredShape.E };
                    existingParams = new List<double>() { existingShape.A, existingShape.F, existingShape.K, existingShape.B, existingShape.C, existingShape.J, existingShape.G, existingShape.D, existingShape.E };
                    AnalyzeShapeWithSlantedRebars(_localContour, rebarType.Parameters.BarDiameter, reqs, existingParams, "c", out _dx, out _dy);
                    Vector.x = _dx;
                    requiredShape.A = reqs[0];
                    requiredShape.F = reqs[1];
                    requiredShape.K = reqs[2];
                    requiredShape.B = reqs[3];
                    requiredShape.C = reqs[4];
                    requiredShape.J = reqs[5];
                    requiredShape.G = reqs[6];
                    requiredShape.D = reqs[7];
                    requiredShape.E = reqs[8];
                    break;
                case "51":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    Vector.y += requiredShape.B - existingShape.B;
                    break;
                case "99-2":
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "99-3":
                    // Same correction as code "36" in the "barlib7_bs" table, but the deflection
                    // is taken at contour point 2.
                    double deflection = Math.PI - GeneralFunctions.GetAngle(localContour[1], localContour[2], localContour[3]);
                    requiredShape.E = requiredShape.E - Math.Cos(deflection) * rebarType.Parameters.BarDiameter;
                    Vector.x = -rebarType.Parameters.BarDiameter / 2;
                    break;
                case "99-4":
                    // Same pattern as "29" in the "barlib7_bs" table: the larger of two candidate
                    // offsets, NaN when D exceeds B.
                    a = Math.Sqrt(requiredShape.B * requiredShape.B - requiredShape.D * requiredShape.D);
                    b = a - existingShape.F + requiredShape.C - existingShape.C;
                    c = requiredShape.A - existingShape.A;
                    Vector.x = Math.Max(b, c);
                    break;
                case "99-5":
                    // X follows the change in A. It adds the excess of Pitagoras(B, C) over the
                    // required A when that value is larger.
                    b = GeneralFunctions.Pitagoras(requiredShape.B, requiredShape.C);
                    Vector.x = requiredShape.A - existingShape.A;
                    if (b > requiredShape.A)
                    {
                        Vector.x += b - requiredShape.A;
                    }
                    break;
                case "99-6":
                    Vector.x = -sh;
                    break;
                case "Round":
                    // Both offsets depend only on the existing radius R and ignore the required
                    // dimensions; Z keeps the half-diameter default.
                    Vector.x = -existingShape.R + 0.003959;
                    Vector.y = -existingShape.R;
                    break;
                case "Spiral":
                    Vector.x = -existingShape.R + 0.003959;
                    Vector.y = -existingShape.R;
                    break;
            }

            return Vector;
        }
        /// <summary>
        /// Adjusts required lengths for shapes with slanted legs and returns the placement
        /// correction. The type string picks the layout. Parameters is the caller's list and is
        /// rewritten in place; ExistingParams holds the shape's lengths and is only read. dx and dy
        /// start at 0, and an unknown type leaves both at 0 with nothing changed. Fixed indexes
        /// into Contour and both lists throw when they are too short, and CreateRebar's catch
        /// receives that.
        /// </summary>
        private void AnalyzeShapeWithSlantedRebars(List<REXxyz> Contour, double barDiameter, List<double> Parameters, List<double> ExistingParams, string type, out double dx, out double dy)
        {
            REXxyz line1, line2, line3, line4;
            double sh = barDiameter / 2;
            double dist, angle, frontEnd, x, y, z, aa, b;
            dx = 0;
            dy = 0;
            switch (type)
            {
                case "a":

                    #region
                    //
                    //     ____________________//_____________
                    //    |                /               |
                    //    |               /                |
                    //    |              /                 |
                    //    |             /                  |
                    //    x            /                     |
                    //                /                      |
                    //               /                      y
                    //              /                          |
                    //             /                            |
                    //    /       /                             |
                    //    |      /                              |
                    //    |     /                               |
                    //    |    /                                |
                    //    |   /              B                  |
                    //    |  /  z                               |
                    //    |-/<--------------------------------->|
                    //    |/ a                                  |
                    //     

                    #endregion
                    line1 = Contour[1] - Contour[2];
                    // Contour[1] to Contour[2] and Contour[0] to Contour[1] are the two legs
                    // meeting at Contour[1]; only line2's X run feeds dx.
                    line2 = Contour[0] - Contour[1];
                    // The angle is pi minus GetAngle at Contour[1]. Slot 0 shrinks by its cosine
                    // times the diameter, and slot 1 is then recomputed from slots 2 and 0 with
                    // Pitagoras, so slot 1 reflects the shortened slot 0.
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[2], Contour[1], Contour[0]);
                    Parameters[0] = Parameters[0] - Math.Cos(angle) * barDiameter;
                    Parameters[1] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[0]);
                    z = Math.Atan2(ExistingParams[0], ExistingParams[1]);
                    // (pi + z)/2 - pi/2 reduces to z/2; the same holds in every case below, e.g. z
                    // 0.6435 gives 0.3218 with tangent about 0.3333.
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    // Worked example with ExistingParams 3 and 4 and diameter 0.02 (sh 0.01): z =
                    // atan2(3,4) is about 0.6435, so dist = 4 + 0.01*0.3333 - 0.01*0.6, about
                    // 3.9973. With |line2.x| = 4.5, dx is about 4.5 - 3.9973 - 0.01 = 0.4927.
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    b = Math.Abs(line2.x);
                    dx = b - dist - sh;
                    break;
                case "a2":

                    #region
                    //
                    //                                              
                    //                    ____________________//_____________
                    //                   |                /               |
                    //                   |               /                |
                    //                   |              /                 |
                    //                   |             /                  |
                    //                   x            /                     |
                    //                               /                      |
                    //                              /                        y
                    //                             /                           |
                    //                            /                             |
                    //                   /       /                              |
                    //                   |      /                               |
                    //                   |     /                                |
                    //              z    |    /                                 |
                    //                   |   /              B                   |
                    //                   |  /  -                                |
                    //                   |-/ ->-----------------------a---------/
                    //                   |/                                 
                    //                     

                    #endregion

                    line1 = Contour[1] - Contour[0];
                    // Mirror of "a": slot 2 is the one shortened and slot 1 is recomputed from
                    // slots 0 and 2. dist subtracts sh*tan(z/2) instead of adding it, and dx uses
                    // the X run of line1.
                    line2 = Contour[2] - Contour[1];
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[2], Contour[1], Contour[0]);
                    Parameters[2] = Parameters[2] - Math.Cos(angle) * barDiameter;
                    Parameters[1] = GeneralFunctions.Pitagoras(Parameters[0], Parameters[2]);
                    z = Math.Atan2(ExistingParams[2], ExistingParams[1]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[0] - sh * Math.Tan(frontEnd);
                    b = Math.Abs(line1.x);
                    dx = b - dist - sh;

                    break;
                case "b":

                    #region
                    //
                    //                                 |--h--|
                    //          |--y--|-----g--------/
                    //     ____________________//_____________
                    //    |                /               |
                    //    |               /                |
                    //    |              /                 |
                    //    |             /                  |
                    //    x(h)         /                     |
                    //                /                      |
                    //               /                      y
                    //              /                          |
                    //             /                            |
                    //    /       /                             |
                    //    |      /                              |
                    //    |     /                               |
                    //    |    /                                |
                    //    |   /                                 |
                    //    |  /  |---g------------B-------------|
                    //    |-/<-|z|------------------------------|
                    //    |/ a |     
                    //  

                    #endregion

                    line1 = Contour[3] - Contour[2];
                    // Two slanted legs: slots 5 and 0 are shortened by the cosines of the
                    // deflections at Contour[2] and Contour[1]. Slots 1 and 4 are then recomputed
                    // from them. The offset uses only the first leg, as in "a".
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[1] - Contour[0];
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[0], Contour[1], Contour[2]);
                    aa = Math.PI - GeneralFunctions.GetAngle(Contour[1], Contour[2], Contour[3]);

                    Parameters[5] = Parameters[5] - Math.Cos(aa) * barDiameter;
                    Parameters[0] = Parameters[0] - Math.Cos(angle) * barDiameter;
                    Parameters[1] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[0]);
                    Parameters[4] = GeneralFunctions.Pitagoras(Parameters[6], Parameters[5]);

                    z = Math.Atan2(ExistingParams[0], ExistingParams[1]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    b = Math.Abs(line3.x);
                    dx = b - dist - sh;

                    break;

                case "b2":

                    #region
                    //
                    //                                 |--h--|
                    //          |--y--|-----g--------/
                    //     ____________________//_____________
                    //    |                /               |
                    //    |               /                |
                    //    |              /                 |
                    //    |             /                  |
                    //    x(h)         /                     |
                    //                /                      |
                    //               /                      y
                    //              /                          |
                    //             /                            |
                    //    /       /                             |
                    //    |      /                              |
                    //    |     /                               |
                    //    |    /                                |
                    //    |   /                                 |
                    //    |  /  |---g------------B-------------|
                    //    |-/<-|z|------------------------------|
                    //    |/ a |     
                    //  

                    #endregion

                    line1 = Contour[3] - Contour[2];
                    // No cosine shortening here. Slot 5 is computed from slots 2 and 0, and slot 0
                    // then from slot 6 and the new slot 5, so these two lines cannot be swapped.
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[1] - Contour[0];
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[0], Contour[1], Contour[2]);
                    aa = Math.PI - GeneralFunctions.GetAngle(Contour[1], Contour[2], Contour[3]);

                    Parameters[5] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[0]);
                    Parameters[0] = GeneralFunctions.Pitagoras(Parameters[6], Parameters[5]);

                    z = Math.Atan2(ExistingParams[0], ExistingParams[1]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    b = Math.Abs(line3.x);
                    dx = b - dist - sh;
                    break;
                case "c":

                    #region
                    //
                    //                                               
                    //     ____________________//_____________ 
                    //    |               /           |       
                    //    |              /            |        
                    //    |             /             |        
                    //    |            /              |        
                    //    x           /               |       
                    //               /                |        
                    //              /                 |        
                    //             /                  |        
                    //            /                   |         
                    //   /       /                    |         
                    //   |      /                     |         
                    //   |     /                      |         
                    //   |    /                       |         
                    //   |   /                        |         
                    //   |  /  |-Y-----B1-------|     |          
                    //   |-/<--|z|--------------|-X-->|         
                    //   |/                                     
                    //                         

                    #endregion

                    line1 = Contour[1] - Contour[0];
                    // z = asin(E1/E3) - asin(d/E3) is NaN when E1 or the diameter exceeds E3 in
                    // size. For E1 0.5, E3 1 and d 0.02, z is about 0.5236 - 0.0200 = 0.5036.
                    line2 = Contour[2] - Contour[1];

                    z = Math.Asin(ExistingParams[1] / ExistingParams[3]) - Math.Asin(barDiameter / ExistingParams[3]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[0] - sh * Math.Tan(frontEnd);
                    y = ExistingParams[2] + 2 * sh * Math.Tan(frontEnd);
                    // dx sums the X runs of the first two segments and removes the existing
                    // lengths widened by sh*tan(z/2) at each bend.
                    dx = Math.Abs(line2.x) - y + Math.Abs(line1.x) - dist - sh;
                    // Slots 3 and 7 are lengthened by the diameter as a right-angle leg: 1 becomes
                    // sqrt(1 + 0.0004), about 1.0002.
                    Parameters[3] = Math.Sqrt(Parameters[3] * Parameters[3] + barDiameter * barDiameter);
                    Parameters[7] = Math.Sqrt(Parameters[7] * Parameters[7] + barDiameter * barDiameter);

                    break;
                case "d":

                    #region
                    //
                    //                                              
                    //     ____________________//_____________ 
                    //    |               /           |       
                    //    |              /            |        
                    //    |             /             |        
                    //    |            /              |        
                    //    x           /               |       
                    //               /                |        
                    //              /                 |        
                    //             /                  |        
                    //            /                   |         
                    //   /       /                    |         
                    //   |      /                     |         
                    //   |     /                      |         
                    //   |    /                       |         
                    //   |   /                        |         
                    //   |  /  |-Y-----B1-------|     |          
                    //   |-/<--|z|--------------|-X-->|         
                    //   |/                                     
                    //                         

                    #endregion

                    line1 = Contour[1] - Contour[0];
                    // Like "c", but the ratio uses ExistingParams[2], only the first segment's X
                    // run enters dx, and only slot 3 is lengthened.
                    z = Math.Asin(ExistingParams[2] / ExistingParams[3]) - Math.Asin(barDiameter / ExistingParams[3]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[0] - sh * Math.Tan(frontEnd);
                    y = Math.Abs(line1.x);
                    Parameters[3] = Math.Sqrt(Parameters[3] * Parameters[3] + barDiameter * barDiameter);
                    dx = y - dist - sh;
                    break;
                case "e":
                    #region

                    //
                    //    |---y--------B2----|
                    //    |--d---|----d-------z--------------B-------|
                    //    ||---------//----------------------------------/
                    //    ||      /                                      /
                    //    |a    //                |                      /
                    //    ||   /                  |                     /
                    //    ||  /                   |                    /
                    //    || /                    |                   /
                    //    ||//                <--X-                  x
                    //    |/                      |                 /
                    //                            |                /
                    //                            |               /
                    //                            |              /
                    //                            |             /
                    //                            |            /
                    //                            |           /
                    //                            |          /
                    //                            |         /
                    //                            |        /
                    //                                    /
                    //                                   /
                    //                           _______/__

                    #endregion
                    line1 = Contour[1] - Contour[2];
                    // dx sums the X runs of the legs meeting at Contour[1] and subtracts both
                    // existing lengths. dy is the larger vertical run of line2 and line3 minus the
                    // larger of two existing heights. Slot 1 is shortened before slot 0 is
                    // recomputed from it.
                    line2 = Contour[0] - Contour[1];
                    line3 = Contour[3] - Contour[2];

                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[2], Contour[1], Contour[0]);
                    Parameters[1] = Parameters[1] - Math.Cos(angle) * barDiameter;
                    Parameters[0] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[1]);
                    z = Math.Atan2(ExistingParams[1], ExistingParams[0]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    y = ExistingParams[3] - sh * Math.Tan(frontEnd);
                    dx = Math.Abs(line2.x) + Math.Abs(line1.x) - y - dist;
                    dist = Math.Max(Math.Abs(line2.y), Math.Abs(line3.y));
                    y = Math.Max(ExistingParams[1] - sh + sh * Math.Cos(z), ExistingParams[4] - sh);
                    dy = dist - y;
                    break;
                case "f":

                    #region
                    //
                    //                                    |--B2-------|
                    //   |-----y------------|-------d-----z-----B-----|
                    //    -------//----------/---------------------------/
                    //                      /                            /
                    //                     /      ------------            a
                    //                    /      /                       /
                    //                   /      |                       /
                    //                  /       |---B2------------|    x
                    //            <------>x     |<----d----------B------->|
                    //                 /        |                       /
                    //                /        |                      /
                    //               /          -------------------  /
                    //              /                              / /
                    //             /                              /  /
                    //            /                              /   /
                    //           |-y------------------|--d------z----B/

                    #endregion
                    line1 = Contour[1] - Contour[2];
                    // Same horizontal rule as "e", but dy uses only line2's vertical run and a
                    // single existing height.
                    line2 = Contour[0] - Contour[1];

                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[2], Contour[1], Contour[0]);
                    Parameters[1] = Parameters[1] - Math.Cos(angle) * barDiameter;
                    Parameters[0] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[1]);
                    z = Math.Atan2(ExistingParams[1], ExistingParams[0]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    y = ExistingParams[3] - sh * Math.Tan(frontEnd);
                    dx = Math.Abs(line2.x) + Math.Abs(line1.x) - y - dist;
                    dist = Math.Abs(line2.y);
                    y = ExistingParams[1] - sh + sh * Math.Cos(z);
                    dy = dist - y;

                    break;
                case "g":


                    #region
                    //
                    //                  ------------------------//-------
                    //                 /                     /
                    //                /                     /
                    //               /             ---------
                    //              /             /
                    //             /             /
                    //    ________/-------------/
                    //           /             /
                    //          /             /
                    //         /             /
                    //        //------------
                    //       /
                    //      /
                    //     /
                    //    /
                    //    |
                    //

                    #endregion
                    line1 = Contour[1] - Contour[0];
                    // Needs five points. dx adds three X-run differences, each corrected by
                    // sh*tan(z/2). dy compares the larger vertical run of line2 and line4 with the
                    // larger of two existing heights.
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[3] - Contour[2];
                    line4 = Contour[4] - Contour[3];

                    z = Math.Asin(ExistingParams[2] / ExistingParams[3]) - Math.Asin(barDiameter / ExistingParams[3]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = Math.Abs(line1.x) - (ExistingParams[0] - sh * Math.Tan(frontEnd));
                    y = Math.Abs(line2.x) - (ExistingParams[1] + 2 * sh * Math.Tan(frontEnd));
                    x = Math.Abs(line3.x) - (ExistingParams[4] - sh * Math.Tan(frontEnd) - sh);
                    Parameters[3] = Math.Sqrt(Parameters[3] * Parameters[3] + barDiameter * barDiameter);
                    dx = dist + y + x - sh;

                    dist = Math.Max(Math.Abs(line2.y), Math.Abs(line4.y));
                    y = Math.Max(ExistingParams[2] - barDiameter, ExistingParams[5] - sh);
                    dy = dist - y;
                    break;
                case "h":
                    #region
                    //
                    //                  ---------------------------
                    //                 /
                    //                /
                    //               /             
                    //              /             
                    //             /             
                    //    ________/-------------
                    //           /             
                    //          /              
                    //         /              
                    //        //------------   
                    //       /
                    //      /
                    //     /
                    //    /|  
                    //    |y
                    //    |

                    #endregion
                    line1 = Contour[1] - Contour[0];
                    // Same three-term dx as "g", with dy fixed at 0.
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[3] - Contour[2];
                    line4 = Contour[4] - Contour[3];

                    z = Math.Asin(ExistingParams[2] / ExistingParams[3]) - Math.Asin(barDiameter / ExistingParams[3]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = Math.Abs(line1.x) - (ExistingParams[0] - sh * Math.Tan(frontEnd));
                    y = Math.Abs(line2.x) - (ExistingParams[1] + 2 * sh * Math.Tan(frontEnd));
                    x = Math.Abs(line3.x) - (ExistingParams[4] - sh * Math.Tan(frontEnd) - sh);
                    Parameters[3] = Math.Sqrt(Parameters[3] * Parameters[3] + barDiameter * barDiameter);
                    dx = dist + y + x - sh;
                    dy = 0;
                    break;
                case "i":
                    #region
                    //
                    //                  ---------------------------
                    //                 /
                    //                /
                    //               /             
                    //              /             
                    //             /             
                    //    ________/-------------
                    //           /             
                    //          /              
                    //         /              
                    //        //------------   
                    //       /
                    //      /
                    //     / 
                    //    /   
                    //    |------|---yr
                    //

                    #endregion
                    line1 = Contour[1] - Contour[0];
                    // Only the first two X runs enter dx, and dy is 0; slot 3 is lengthened as in
                    // "c".
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[3] - Contour[2];
                    z = Math.Asin(ExistingParams[2] / ExistingParams[3]) - Math.Asin(barDiameter / ExistingParams[3]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = Math.Abs(line1.x) - (ExistingParams[0] - sh * Math.Tan(frontEnd));
                    y = Math.Abs(line2.x) - (ExistingParams[1] + 2 * sh * Math.Tan(frontEnd));
                    Parameters[3] = Math.Sqrt(Parameters[3] * Parameters[3] + barDiameter * barDiameter);
                    dx = dist + y - sh;
                    dy = 0;
                    break;
                case "j":
                    #region
                    //
                    //                                 |--h--|
                    //          |--y--|-----g--------/
                    //     ____________________//_____________
                    //    |                /               |
                    //    |               /                |
                    //    |              /                 |
                    //    |             /                  |
                    //    x(h)         /                     |
                    //                /                      |
                    //               /                      y
                    //              /                          |
                    //             /                            |
                    //    /       /                             |
                    //    |      /                              |
                    //    |     /                               |
                    //       z /                               |
                    //    |   /              B                  |
                    //    |  /  -                               |
                    //    |-/ ->-------------------a-------------|
                    //    |/                                 
                    //  

                    #endregion

                    line1 = Contour[3] - Contour[2];
                    // Like "b", plus lengthening slot 3 by the diameter. Slots 0 and 5 are
                    // corrected before slots 1 and 4 are recomputed from them. dy comes from
                    // line1's vertical run against ExistingParams[5].
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[1] - Contour[0];
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[0], Contour[1], Contour[2]);
                    aa = Math.PI - GeneralFunctions.GetAngle(Contour[1], Contour[2], Contour[3]);

                    Parameters[5] = Parameters[5] - Math.Cos(aa) * barDiameter;
                    Parameters[0] = Parameters[0] - Math.Cos(angle) * barDiameter;
                    Parameters[3] = Math.Sqrt(Math.Pow(Parameters[3], 2) + Math.Pow(barDiameter, 2));
                    Parameters[1] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[0]);
                    Parameters[4] = GeneralFunctions.Pitagoras(Parameters[6], Parameters[5]);

                    z = Math.Atan2(ExistingParams[0], ExistingParams[1]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    b = Math.Abs(line3.x);
                    dx = b - dist - sh;
                    dy = Math.Abs(line1.y) - ExistingParams[5] + sh - sh * Math.Sin(z);
                    break;

                case "j2":
                    #region
                    //
                    //                                 |--h--|
                    //          |--y--|-----g--------/
                    //     ____________________//_____________
                    //    |                /               |
                    //    |               /                |
                    //    |              /                 |
                    //    |             /                  |
                    //    x(h)         /                     |
                    //                /                      |
                    //               /                      y
                    //              /                          |
                    //             /                            |
                    //    /       /                             |
                    //    |      /                              |
                    //    |     /                               |
                    //       z /                               |
                    //    |   /              B                  |
                    //    |  /  -                               |
                    //    |-/ ->-------------------a-------------|
                    //    |/                                 
                    //  

                    #endregion

                    line1 = Contour[3] - Contour[2];
                    // Unlike "j", slots 0 and 5 are recomputed with Pitagoras from slots 2 and 1
                    // and from slots 6 and 4, without cosine shortening; dx and dy follow "j".
                    line2 = Contour[2] - Contour[1];
                    line3 = Contour[1] - Contour[0];
                    angle = Math.PI - GeneralFunctions.GetAngle(Contour[0], Contour[1], Contour[2]);
                    aa = Math.PI - GeneralFunctions.GetAngle(Contour[1], Contour[2], Contour[3]);

                    Parameters[3] = Math.Sqrt(Math.Pow(Parameters[3], 2) + Math.Pow(barDiameter, 2));
                    Parameters[0] = GeneralFunctions.Pitagoras(Parameters[2], Parameters[1]);
                    Parameters[5] = GeneralFunctions.Pitagoras(Parameters[6], Parameters[4]);
                    z = Math.Atan2(ExistingParams[0], ExistingParams[1]);
                    frontEnd = (Math.PI + z) / 2 - Math.PI / 2;
                    dist = ExistingParams[1] + sh * Math.Tan(frontEnd) - sh * Math.Sin(z);
                    b = Math.Abs(line3.x);
                    dx = b - dist - sh;
                    dy = Math.Abs(line1.y) - ExistingParams[5] + sh - sh * Math.Sin(z);
                    break;
            }


        }
        /// <summary>
        /// Returns false for fixed (library, code, parameter name) combinations and true otherwise.
        /// Each inner break leaves only the inner switch, and the outer break then reaches return
        /// true. For example, ("25", "barlib7_iso", "F") gives false, ("25", "barlib7_iso", "A")
        /// gives true, and ("25", "barlib7_bs", "F") gives true.
        /// </summary>
        private bool ApplyDimension(string code, string dbName, string paramName)
        {
            switch (dbName)
            {
                case "barlib7_iso":
                case "barlib7_nf":
                case "barlib7_ns":
                    switch (code)
                    {
                        case "25":
                            if (paramName == "F")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "46A":
                            if (paramName == "K" || paramName == "J")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "99-2":
                        case "99-3":
                            if (paramName == "F")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                    }
                    break;
                case "barlib7_bs":
                    switch (code)
                    {
                        case "56":
                            if (paramName == "G")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "36":
                            if (paramName == "F")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                    }
                    break;
                case "barlib7_aci":
                    switch (code)
                    {
                        case "3":
                        case "4":
                            if (paramName == "K" || paramName == "J")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "12":
                            if (paramName == "K")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "19":
                            if (paramName == "K")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "22":
                        case "23":
                            if (paramName == "R" || paramName == "Z")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "T7":
                        case "T8":
                            if (paramName == "K")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                    }
                    break;
                case "barlib7_sabs":
                    switch (code)
                    {
                        case "48":
                            if (paramName == "E")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        case "49":
                            if (paramName == "F" || paramName == "G")
                            {
                                return false;
                            }
                            else
                            {
                                break;
                            }
						case "62":
							if (paramName == "D")
							{
								return false;
							}
							else
							{
								break;
							}
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Shorthand for the overload below with calcToBase true, so lengths are scaled by the "ft"
        /// unit coefficient.
        /// </summary>
        public Contour_3D GetRebarContour(Rebar rebar, out REXxyz normal, out double spacing, out int count, out REXxyz distribution)
        {
            return GetRebarContour(rebar, out normal, out spacing, out count, out distribution, true);
        }

        /// <summary>
        /// When the contour cannot be built, it returns null with normal and distribution null and
        /// spacing and count 0. A successful read of a single bar reports count 1.
        /// </summary>
        public Contour_3D GetRebarContour(Rebar rebar, out REXxyz normal, out double spacing, out int count, out REXxyz distribution, bool calcToBase)
        {
            REXArbitraryRebar arbitraryRebar = new REXArbitraryRebar(rebar);
            Contour_3D contour = arbitraryRebar.GetContour();
            // Revit's internal lengths are in feet; with calcToBase the factor from
            // GetUnitCoeff("ft") scales the contour and the spacing. The count and the unit
            // distribution direction are not scaled.
            double coeff = calcToBase ? this._Settings.GetUnitCoeff("ft") : 1;

            normal = null;
            spacing = 0;
            count = 0;
            distribution = null;

            if (contour != null)
            {
                normal = new REXxyz(arbitraryRebar.Transform2D.BasisZ);
                contour.MultiplyLengthDim(coeff);
                spacing = arbitraryRebar.spacing * coeff;
                count = arbitraryRebar.count;
                distribution = arbitraryRebar.Distribution;
            }
            return contour;
        }


        /// <summary>
        /// Rebuilds an existing Rebar's centerline as a Contour_3D. GetContour runs the steps in a
        /// fixed order, each returning bool, and the first false ends with null. SetTransform has
        /// to precede SetSegments, which works in Transform2D's local frame, and SetSegments has to
        /// precede SetContour3D.
        /// </summary>
        private class REXArbitraryRebar
        {
            private Boolean hookStart;
            private Boolean hookEnd;
            private Double bendDiameter;
            private Double diameter;

            private Autodesk.Revit.DB.Structure.Rebar RevitRebar;
            private List<REXRebarSegment> Segments;
            internal TransformDbl Transform2D;
            private Contour_3D Contour3D;
            internal double spacing;
            internal int count;
            internal REXxyz Distribution;

            /// <summary>
            /// Defaults describe a single bar: count 1, spacing 0 and no distribution direction.
            /// They stay in place when the layout parameter is missing or 0.
            /// </summary>
            public REXArbitraryRebar(Autodesk.Revit.DB.Structure.Rebar rebar)
            {
                this.RevitRebar = rebar;
                this.spacing = 0;
                this.count = 1;
                Distribution = null;
            }

            public Contour_3D GetContour()
            {
                if (VerifySegmentDefinition())
                {
                    if (SetParameters())
                    {
                        if (SetTransform())
                        {
                            if (SetSegments())
                            {
                                if (SetContour3D())
                                {
                                    return Contour3D;
                                }
                            }
                        }
                    }
                }
                return null;
            }

            private bool VerifySegmentDefinition()
            {
                return true;
            }

            private bool SetParameters()
            {
                // Hook presence is read as an element id on each end; an id value above 0 counts
                // as a hook. The bend-diameter parameter is required, and its absence makes
                // GetContour return null.
                Autodesk.Revit.DB.Parameter hookStartParam = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017006));
                Autodesk.Revit.DB.Parameter hookEndParam = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017008));

                Autodesk.Revit.DB.Parameter bdiam = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017038));
                if (bdiam == null)
                {
                    return false;
                }
                Autodesk.Revit.DB.Parameter diam = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017037));

                this.hookStart = hookStartParam != null && hookStartParam.AsElementId().Value > 0;
                this.hookEnd = hookEndParam != null && hookEndParam.AsElementId().Value > 0;
                this.bendDiameter = bdiam.AsDouble();
                this.diameter = diam.AsDouble();

                Autodesk.Revit.DB.Parameter arrType = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017011));
                if (arrType != null)
                {
                    int arrTypeValue = arrType.AsInteger();
                    // Layout value 0 returns at once with the single-bar defaults, without reading
                    // the distribution path.
                    if (arrTypeValue == 0)
                    {
                        return true;
                    }
                    else
                    {
                        // The two ends of the distribution path give both its length and the unit
                        // direction stored in Distribution.
                        XYZ startPoint = this.RevitRebar.GetShapeDrivenAccessor().GetDistributionPath().GetEndPoint(0);
                        XYZ endPoint = this.RevitRebar.GetShapeDrivenAccessor().GetDistributionPath().GetEndPoint(1);

                        double pathLength = REXGeometryRvt.GetDistance(startPoint, endPoint);

                        XYZ Distribution = REXGeometryRvt.Subtract(endPoint, startPoint);
                        Distribution = REXGeometryRvt.GetUnitVector(Distribution);
                        this.Distribution = new REXxyz(Distribution.X, Distribution.Y, Distribution.Z);

                        arrType = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017012));
                        if (arrType != null)
                        {
                            this.count = arrType.AsInteger();
                        }

                        arrType = this.RevitRebar.get_Parameter((BuiltInParameter)(-1017013));
                        if (arrType != null)
                        {
                            this.spacing = arrType.AsDouble();
                        }

                        // A count of 1 keeps the spacing read from the parameter and skips the
                        // recomputation below.
                        if (count == 1)
                        {
                            return true;
                        }

                        switch (arrTypeValue)
                        {
                            case 1:
                            case 2:
                            case 4:
                                // For layout values 1, 2 and 4, spacing is the path length divided
                                // by the number of gaps: a path of 3.0 with count 4 gives 1.0.
                                this.spacing = (pathLength) / (count - 1);
                                break;
                        }

                    }
                }

                return true;
            }

            /// <summary>
            /// Fits a plane to the bar's centerline. The normal is the first arc's normal if there
            /// is an arc, otherwise the normal of the first non-collinear point triple, otherwise
            /// BasisX of a frame built from the bar direction. The plane's origin is the first
            /// centerline point.
            /// </summary>
            private bool SetTransform()
            {
                List<REXxyz> listOfPts = new List<REXxyz>();
                int index = 0;
                REXxyz normal = null;
                MultiplanarOption mpo = MultiplanarOption.IncludeOnlyPlanarCurves;
                foreach (Curve cur in this.RevitRebar.GetCenterlineCurves(false, true, true, mpo, 0))
                {
                    XYZArray pts = new XYZArray(cur.Tessellate());
                    int innerIndex = 0;
                    foreach (XYZ pt in pts)
                    {
                        // The first point of every curve after the first repeats the previous
                        // curve's end and is skipped: two lines A to B and B to C give A, B, C.
                        if (innerIndex != 0)
                        {
                            listOfPts.Add(REXGeometryRvt.REXxyzConvert(pt));
                        }
                        else
                        {
                            if (index == 0)
                            {
                                listOfPts.Add(REXGeometryRvt.REXxyzConvert(pt));
                            }
                        }
                        innerIndex++;
                    }
                    Autodesk.Revit.DB.Arc arc = cur as Autodesk.Revit.DB.Arc;
                    // The first arc ends the loop, and its normal is used; the points gathered so
                    // far then serve only as the origin in listOfPts[0].
                    if (arc != null)
                    {
                        normal = REXGeometryRvt.REXxyzConvert(arc.Normal);
                        break;
                    }
                    index++;
                }

                bool threePointsNotOnSingleLine = false;
                if (normal == null)
                {
                    if (listOfPts.Count > 2)
                    {
                        REXxyz pt1 = null;
                        REXxyz pt2 = null;
                        REXxyz pt3 = null;
                        // Scans consecutive triples and stops at the first one not on a line; pt1
                        // to pt3 keep that triple for the cross product.
                        for (int i = 0; i < listOfPts.Count - 2; i++)
                        {
                            pt1 = listOfPts[i];
                            pt2 = listOfPts[i + 1];
                            pt3 = listOfPts[i + 2];
                            if (!REXGeometry.IsPointOnLine(pt1.getDblArray(), pt2.getDblArray(), pt3.getDblArray()))
                            {
                                threePointsNotOnSingleLine = true;
                                break;
                            }
                        }
                        if (threePointsNotOnSingleLine)
                        {
                            REXxyz Vector1 = pt2 - pt1;
                            REXxyz Vector2 = pt3 - pt2;
                            normal = Vector1.CrossProduct(Vector2).GetUnitVector();
                            // Only a normal lying almost along Z is forced to point up. Points
                            // (0,0,0), (0,1,0), (1,1,0) give a cross product of (0,0,-1), which
                            // becomes (0,0,1); a tilted normal keeps its sign.
                            if (Math.Abs(1 - Math.Abs(normal.z)) < REXGeometry.EpsilonLength && normal.z < 0)
                            {
                                normal.z = normal.z * -1;
                            }
                        }
                        else
                        {
                            // All points collinear means a straight bar. BasisX of the frame
                            // GetAnyTransformOfPlane builds from the bar direction serves as the
                            // normal.
                            REXxyz pt_0 = listOfPts[0];
                            REXxyz direction = (listOfPts[1] - pt_0).GetUnitVector();
                            TransformDbl tr = REXGeometry.GetAnyTransformOfPlane(new double[] { 0, 0, 0 }, direction.getDblArray());
                            normal = new REXxyz(tr.BasisX[0], tr.BasisX[1], tr.BasisX[2]);
                        }

                    }
                    else
                    {
                        // With two points or fewer the same direction-based normal is used. At
                        // least two points are needed, since listOfPts[1] is read.
                        REXxyz pt_0 = listOfPts[0];
                        REXxyz direction = (listOfPts[1] - pt_0).GetUnitVector();
                        TransformDbl tr = REXGeometry.GetAnyTransformOfPlane(new double[] { 0, 0, 0 }, direction.getDblArray());
                        normal = new REXxyz(tr.BasisX[0], tr.BasisX[1], tr.BasisX[2]);
                    }

                }

                REXxyz pt0 = listOfPts[0];
                // Every segment and the final contour refer to this frame: origin at the first
                // point, orientation from the chosen normal.
                this.Transform2D = REXGeometry.GetAnyTransformOfPlane(pt0.getDblArray(), normal.getDblArray());
                return true;
            }

            /// <summary>
            /// Converts each centerline line and arc into local-frame contour elements, keeping the
            /// Revit curve alongside and the arc radius (0 for lines). Curves of other types add no
            /// segment.
            /// </summary>
            private bool SetSegments()
            {
                this.Segments = new List<REXRebarSegment>();

                MultiplanarOption mpo = MultiplanarOption.IncludeOnlyPlanarCurves;

                foreach (Curve cur in this.RevitRebar.GetCenterlineCurves(false, true, true, mpo, 0))
                {
                    Autodesk.Revit.DB.Line line = cur as Autodesk.Revit.DB.Line;
                    if (line != null)
                    {
                        XYZ start = line.GetEndPoint(0);
                        XYZ end = line.GetEndPoint(1);

                        double[] startPoint = REXGeometry.NewPoint(start.X, start.Y, start.Z);
                        double[] endPoint = REXGeometry.NewPoint(end.X, end.Y, end.Z);

                        startPoint = REXGeometry.TransformSinglePt2Local(startPoint, this.Transform2D);
                        endPoint = REXGeometry.TransformSinglePt2Local(endPoint, this.Transform2D);

                        ContourLine cLine = new ContourLine(new REXxyz(startPoint), new REXxyz(endPoint));
                        Segments.Add(new REXRebarSegment(cur, cLine, this, 0));
                    }
                    else
                    {
                        Autodesk.Revit.DB.Arc arc = cur as Autodesk.Revit.DB.Arc;
                        if (arc != null)
                        {
                            XYZ start = arc.GetEndPoint(0);
                            XYZ end = arc.GetEndPoint(1);

                            double[] startPoint = REXGeometry.NewPoint(start.X, start.Y, start.Z);
                            double[] endPoint = REXGeometry.NewPoint(end.X, end.Y, end.Z);

                            double[] cen = REXGeometry.NewPoint(arc.Center.X, arc.Center.Y, arc.Center.Z);


                            startPoint = REXGeometry.TransformSinglePt2Local(startPoint, this.Transform2D);
                            endPoint = REXGeometry.TransformSinglePt2Local(endPoint, this.Transform2D);
                            cen = REXGeometry.TransformSinglePt2Local(cen, this.Transform2D);

                            double halfAngle;
                            double[] vec1;
                            double[] vec2;
                            // Ends collinear with the centre means a half circle, where the ends
                            // alone cannot fix the side. A tessellated point from the middle of
                            // the arc then sets the direction, and the half angle is fixed at
                            // pi/2.
                            if (REXGeometry.IsPointOnLine(startPoint, endPoint, cen))
                            {
                                XYZArray pts = new XYZArray(arc.Tessellate());
                                XYZ middle = pts[pts.Size / 2];
                                vec1 = REXGeometry.Subtract(startPoint, cen);
                                vec1[2] = 0;
                                vec2 = REXGeometry.Subtract(REXGeometry.TransformSinglePt2Local(REXGeometry.NewPoint(middle.X, middle.Y, middle.Z), this.Transform2D), cen);
                                vec2[2] = 0;
                                halfAngle = Math.PI / 2;
                            }
                            else
                            {
                                vec1 = REXGeometry.Subtract(startPoint, cen);
                                vec2 = REXGeometry.Subtract(endPoint, cen);
                                vec1[2] = 0;
                                vec2[2] = 0;
                                // Otherwise, the half angle is half the angle between the two
                                // radius vectors, both flattened to z = 0 in the local plane.
                                halfAngle = Math.Abs(REXGeometry.AngleBetween(vec1, vec2) / 2);
                            }

                            // Sign is 1 when the cross product's Z is negative and -1 otherwise.
                            // Start (1,0), end (0,1) and centre (0,0) give a Z of 1, so
                            // RotateXYClockwise gets -pi/4, with halfAngle pi/4.
                            double sign = REXGeometry.CrossProduct(vec1, vec2)[2] < 0 ? 1 : -1;

                            double[] middlePoint = REXGeometry.RotateXYClockwise(startPoint, cen, halfAngle * sign);
                            ContourArc cArc = new ContourArc(new REXxyz(startPoint), new REXxyz(endPoint), new REXxyz(middlePoint));
                            Segments.Add(new REXRebarSegment(cur, cArc, this, arc.Radius));
                        }
                    }
                }
                return true;
            }


            /// <summary>
            /// Chains the segments into one contour. Only the first non-null segment's start is
            /// used, and every later segment contributes just its end (and middle for arcs), so
            /// consecutive segments are expected to share end points. The result is then
            /// transformed with Transform2D; with no segments the contour is never started but is
            /// still transformed and returned.
            /// </summary>
            private bool SetContour3D()
            {
                this.Contour3D = new Contour_3D();
                bool started = false;
                foreach (REXRebarSegment seg in Segments)
                {
                    if (seg != null)
                    {
                        if (seg.IsArc)
                        {
                            if (!started)
                            {
                                this.Contour3D.StartContour(seg.Arc.Start);
                                started = true;
                            }
                            this.Contour3D.ArcTo(seg.Arc.End, seg.Arc.Middle);
                        }
                        else
                        {
                            if (!started)
                            {
                                this.Contour3D.StartContour(seg.Line.Start);
                                started = true;
                            }
                            this.Contour3D.LineTo(seg.Line.End);
                        }
                    }
                }
                this.Contour3D.Transform(this.Transform2D, false);
                return true;
            }

            /// <summary>
            /// Flips every segment and then the list order, so the chain runs from the old end to
            /// the old start; arc middle points stay valid because they lie on the same arc.
            /// </summary>
            private void ReverseSegments()
            {
                foreach (REXRebarSegment seg in Segments)
                {
                    seg.Reverse();
                }
                Segments.Reverse();
            }
        }

        /// <summary>
        /// The segment constructor assigns only line or arc.
        /// </summary>
        private enum ESegmentType { line, arc, bend }

        /// <summary>
        /// Pairs a Revit centerline curve with its local-frame contour element, the owning
        /// REXArbitraryRebar and the arc radius (0 for lines).
        /// </summary>
        private class REXRebarSegment
        {
            public Autodesk.Revit.DB.Curve RevitCurve;
            public ContourElem Curve2D;
            public ESegmentType Type;
            public REXArbitraryRebar ParentRebar;
            public double Radius;

            public ContourArc Arc
            {
                get
                {
                    return this.Curve2D as ContourArc;
                }
            }

            public ContourLine Line
            {
                get
                {
                    return this.Curve2D as ContourLine;
                }
            }

            /// <summary>
            /// True for every type other than line, so bend would also count as an arc.
            /// </summary>
            public Boolean IsArc
            {
                get
                {
                    return this.Type != ESegmentType.line;
                }
            }

            public REXRebarSegment(Curve curve, ContourElem contour, REXArbitraryRebar rebar, double radius)
            {
                this.RevitCurve = curve;
                this.Curve2D = contour;
                this.ParentRebar = rebar;
                // Any element type other than line is recorded as arc.
                this.Type = contour.ElemType == EContElemType.line ? ESegmentType.line : ESegmentType.arc;
                this.Radius = radius;
            }

            /// <summary>
            /// Swaps only Start and End; an arc's Middle is left as is, since it still lies on the
            /// same arc.
            /// </summary>
            public void Reverse()
            {
                switch (this.Curve2D.ElemType)
                {
                    case EContElemType.line:
                        {
                            REXxyz pt;
                            ContourLine line = this.Curve2D as ContourLine;
                            pt = line.Start;
                            line.Start = line.End;
                            line.End = pt;
                            break;
                        }
                    case EContElemType.arc:
                        {
                            REXxyz pt;
                            ContourArc arc = this.Curve2D as ContourArc;
                            pt = arc.Start;
                            arc.Start = arc.End;
                            arc.End = pt;
                            break;
                        }
                }
            }
        }
    }
}
