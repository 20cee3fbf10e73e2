/*
 * Builds rebar objects from 3D points or contours, projects them into a 2D plane, and can match
 * them against a bar-shape database. During matching it writes contour segments, bend diameters,
 * node covers and hook data into a bar editor, lets the database pick or force a shape code, then
 * reads back the code, orientation, local frame, origin and dimensions. CreateRebarFromContour
 * analyses once; on failure it reverses the rebar and tries again, and reverses back if that also
 * fails. Round and spiral rebars skip analysis and get fixed codes. One lazily created database
 * access object serves all analyses of a builder until ReleaseDbAccess frees it.
 */
namespace RebarShapes
{
    using System;
    using System.Collections.Generic;
    using DbShape = REX.Common.DbShape.InvokeProxy;
    using REX.Common.DbShape.InvokeProxy;
    using REX.ContentGenerator.Geometry;
    using REX.Common;
    using REX.ContentGenerator.Families;
    using REX.ContentGenerator;
    using REX.Common.Geometry;
    using System.Windows.Forms;
    using REX.Common.DbShape;

    /// <summary>
    /// Settings supplies error reporting, unit factors, family lookups and the switches for
    /// mirrored and code-filtered analysis.
    /// </summary>
    internal class RebarShapeBuilder
    {
        /// <summary>
        /// Passed as the index argument to the attribute calls below; only the boundary-segment and
        /// template-parameter lookups pass a real index instead.
        /// </summary>
        private const short LastIndex = -1;

        /// <summary>
        /// Null until the first GetDbAccess call, then reused by every later analysis on this
        /// builder.
        /// </summary>
        private ROBarShapeDbAccess dbAccess;
        protected ShapeSettings Settings;

        public RebarShapeBuilder(ShapeSettings settings) 
        { 
            Settings = settings; 
        }

        /// <summary>
        /// Creates the access object once. If its wrapped Object is null, the error is reported
        /// through Settings, but the instance is still cached and returned, so later calls do not
        /// try again.
        /// </summary>
        private ROBarShapeDbAccess GetDbAccess()
        {
            if (dbAccess == null)
            {
                dbAccess = new ROBarShapeDbAccess();
                if (dbAccess.Object == null)
                    Settings.ShowError("IROBarShapeDBAccess instance not created.");
            }
            return dbAccess;
        }
        /// <summary>
        /// Fewer than two points gives null; otherwise the points become a Contour_3D and the
        /// contour path does the rest.
        /// </summary>
        public REXFamilyType_Rebar CreateRebarFromPoints(List<REXxyz> points, REXxyz normal, REXxyz xDirection, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbName, string shapeCode, bool nodeCover, bool analyze)
        {
            if (points.Count <= 1) { return null; }
            Contour_3D contour = new Contour_3D(points);
            return CreateRebarFromContour(contour, normal, xDirection, barType, stirrup, hookStart, hookEnd, dbName, shapeCode, nodeCover, analyze);
        }
        /// <summary>
        /// Any exception, including one thrown by the database editor, gives null. When both
        /// analysis attempts fail, the rebar is still returned, and its Code is empty. Reaching
        /// that state needs both attempts to fail, and AnalyzeShape clears the code on its mirrored
        /// failure path.
        /// </summary>
        public REXFamilyType_Rebar CreateRebarFromContour(Contour_3D contour, REXxyz normal, REXxyz xDirection, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbName, string shapeCode, bool nodeCover, bool analyze)
        {
            try
            {
                if (contour.ElemList.Count < 1) { return null; }
                REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
                // A null transform makes PrepareContour2D derive the 2D plane from the contour on
                // the first attempt. The second attempt reuses the reversed transform.
                rebar.Trans3D_2D = null;
                InitializeRebar(rebar, barType, stirrup, hookStart, hookEnd, dbName);
                // Both calls give true only for the two hooked databases, so this flag and
                // hooksInShape always agree here.
                rebar.Shape.Parameters.HooksInShape = IsHookedShapeDatabase(true, dbName);
                bool hooksInShape = HasHooksInShape(dbName);
                rebar.Contour3D = contour;

                if (TryAnalyzeShape(rebar, normal, xDirection, barType, stirrup, hookStart, hookEnd, dbName, hooksInShape, shapeCode, nodeCover, analyze))
                    return rebar;
                else
                {
                    // ReverseRebar negates the caller's normal object in place. If the second
                    // attempt succeeds, it stays negated.
                    ReverseRebar(rebar, normal);
                    if (TryAnalyzeShape(rebar, normal, xDirection, barType, stirrup, hookStart, hookEnd, dbName, hooksInShape, shapeCode, nodeCover, analyze))
                        return rebar;
                    else
                    {
                        // A second reversal restores Inversed, the hook orientations, the normal
                        // and the transform bases. Contour2D is not rebuilt, so it keeps the
                        // coordinates from the second attempt.
                        ReverseRebar(rebar, normal);
                        return rebar;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds Contour2D from Contour3D with the current Trans3D_2D on every call, so a
        /// reversal between calls changes the 2D input. With analyze false, it succeeds without
        /// touching the database. A requested shape code that has no family fails before any
        /// database work.
        /// </summary>
        private bool TryAnalyzeShape(REXFamilyType_Rebar rebar, REXxyz normal, REXxyz xDirection, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbName, bool hooksInShape, string shapeCode, bool nodeCover, bool analyze)
        {
            PrepareContour2D(rebar, normal, xDirection);
            if (analyze)
            {
                if (IsShapeAvailable(dbName, shapeCode))
                {
                    if (AnalyzeShape(rebar, hooksInShape, shapeCode, nodeCover))
                        return true;
                }
            }
            else
                return true;
            return false;
        }
        /// <summary>
        /// The result has an empty 2D contour and a fixed barlib7_iso database. R is measured to
        /// the bar axis: a diameter of 300 with a bar diameter of 12 gives R = 150 + 6 = 156. The
        /// length is stored as G.
        /// </summary>
        public REXFamilyType_Rebar CreateRoundRebar(REXxyz origin, REXxyz normal, double diameter, double length, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
        {
            REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
            rebar.Contour2D = new Contour_3D();

            rebar.Trans3D_2D = REXGeometry.GetAnyTransformOfPlane(origin.getDblArray(), normal.getDblArray());
            rebar.TransLoc_2D = new TransformDbl();
            rebar.SetTransform3D_Loc();
            rebar.Shape.Parameters.Dimensions.R = (diameter / 2) + (barType.Parameters.BarDiameter / 2);
            rebar.Shape.Parameters.Dimensions.G = length;

            InitializeRebar(rebar, barType, stirrup, hookStart, hookEnd, "barlib7_iso");
            // Set after InitializeRebar, because that method clears Code to an empty string.
            rebar.Shape.Parameters.Code = "Round";

            return rebar;
        }
        /// <summary>
        /// Built the same way as the round bar, but height and pitch are stored instead of G. R
        /// again adds half the bar diameter to half the given diameter.
        /// </summary>
        public REXFamilyType_Rebar CreateSpiralRebar(REXxyz origin, REXxyz normal, double diameter, double height, double pitch, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
        {
            REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
            rebar.Contour2D = new Contour_3D();

            rebar.Trans3D_2D = REXGeometry.GetAnyTransformOfPlane(origin.getDblArray(), normal.getDblArray());
            rebar.TransLoc_2D = new TransformDbl();
            rebar.SetTransform3D_Loc();
            rebar.Shape.Parameters.Dimensions.R = (diameter / 2) + (barType.Parameters.BarDiameter / 2);
            rebar.SpiralHeight = height;
            rebar.SpiralPitch = pitch;

            InitializeRebar(rebar, barType, stirrup, hookStart, hookEnd, "barlib7_iso");
            // Like the round bar, the code must follow InitializeRebar, which empties it.
            rebar.Shape.Parameters.Code = "Spiral";

            return rebar;
        }

        /// <summary>
        /// Writes the bar type, new hook objects built from the inputs, and the database name. The
        /// stirrup flag goes onto the shape and both hooks. Shape hook angles and orientations are
        /// read from the input hooks. Code is emptied, so any code comes from later steps.
        /// </summary>
        private void InitializeRebar(REXFamilyType_Rebar rebar, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, 
            string dbName = "")
        {
            rebar.BarType = barType;
            rebar.HookStart = new REXFamilyType_RebarHook(hookStart);
            rebar.HookEnd = new REXFamilyType_RebarHook(hookEnd);

            rebar.Shape.Parameters.DBName = dbName;
            rebar.Shape.Parameters.Stirrup = stirrup;
            rebar.Shape.Parameters.HookStart = hookStart.Parameters.Angle;
            rebar.Shape.Parameters.HookEnd = hookEnd.Parameters.Angle;

            rebar.Shape.Parameters.HookOrientStart = hookStart.Parameters.HookOrient;
            rebar.Shape.Parameters.HookOrientEnd = hookEnd.Parameters.HookOrient;

            rebar.Shape.Parameters.Code = "";
            rebar.HookStart.Parameters.Stirrup = stirrup;
            rebar.HookEnd.Parameters.Stirrup = stirrup;
        }
        /// <summary>
        /// Trans3D_2D is computed only when it is still null, so a transform set earlier, by the
        /// round and spiral builders or by ReverseRebar, is kept. The contour handed to
        /// AnalyzeShape is a new Contour_3D built from Contour3D and then transformed.
        /// </summary>
        private void PrepareContour2D(REXFamilyType_Rebar rebar, REXxyz normal, REXxyz xDirection)
        {
            if (rebar.Trans3D_2D == null)
            {
                rebar.Trans3D_2D = GetLongitudinalTransform(rebar.GetContour3D(), normal);
            }
            rebar.Contour2D = new Contour_3D(rebar.Contour3D);
            rebar.Contour2D.Transform(rebar.Trans3D_2D, true);
        }
        /// <summary>
        /// With no normal and more than two points, it takes the first three consecutive points
        /// that are not on one line. The normal is the unit cross product of their two edges. A
        /// normal close to -Z is turned to +Z. For example, (1,1,0),(1,0,0),(0,0,0) gives edges
        /// (0,-1,0) and (-1,0,0), whose cross product (0,0,-1) becomes (0,0,1). An xDirection, when
        /// given, fixes the X axis; otherwise GetPlaneTransform picks one.
        /// </summary>
        private TransformDbl GetStirrupTransform(List<REXxyz> points, REXxyz normal, REXxyz xDirection)
        {
            bool found = false;
            TransformDbl transform = new TransformDbl();
            if (points.Count > 2 && normal == null)
            {
                REXxyz p1 = null, p2 = null, p3 = null;
                for (int i = 0; i < points.Count - 2; i++)
                {
                    p1 = points[i];
                    p2 = points[i + 1];
                    p3 = points[i + 2];
                    if (!REXGeometry.IsPointOnLine(p1.getDblArray(), p2.getDblArray(), p3.getDblArray()))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    REXxyz v1 = p2 - p1;
                    REXxyz v2 = p3 - p2;
                    REXxyz cross = v1.CrossProduct(v2);
                    normal = cross.GetUnitVector();
                    if (Math.Abs(1 - Math.Abs(normal.z)) < REXGeometry.EpsilonLength && normal.z < 0)
                    {
                        normal.z = normal.z * -1;
                    }
                }
            }
            REXxyz start = points[0];
            if (xDirection == null)
            {
                transform = GetPlaneTransform(start.getDblArray(), normal.getDblArray());
            }
            else
            {
                transform = GetTransformFromAxes(start.getDblArray(), normal.getDblArray(), xDirection.getDblArray());
            }
            return transform;
        }
        /// <summary>
        /// It picks a helper point one unit along X from the origin, or along Y when the normal is
        /// close to ±X. It then solves aX+bY+cZ+D=0 for the helper's Z, so the helper lies in the
        /// plane. X runs from the origin to the helper and Y = normal × X. For a normal (0,0,1), X
        /// is (1,0,0) and Y is (0,0,1)×(1,0,0) = (0,1,0).
        /// </summary>
        private TransformDbl GetPlaneTransform(double[] origin, double[] normal)
        {
            double planeD = REXGeometry.GetD(origin, normal);
            double a = normal[0];
            double b = normal[1];
            double c = normal[2];
            double x, y;
            if (Math.Abs(1 - Math.Abs(normal[0])) < REXGeometry.EpsilonLength)
            {
                x = origin[0];
                y = origin[1] + 1;
            }
            else
            {
                x = origin[0] + 1;
                y = origin[1];
            }
            double z = 0;
            if (Math.Abs(c) > REXGeometry.EpsilonLength)
            {
                z = -(a * x + b * y + planeD) / c;
            }
            else
            {
                z = origin[2];
            }
            double[] xAxis = REXGeometry.NewPoint(x - origin[0], y - origin[1], z - origin[2]);
            double[] yAxis = REXGeometry.CrossProduct(normal, xAxis);
            TransformDbl transform = new TransformDbl();
            transform.BasisX = REXGeometry.GetUnitVector(xAxis);
            transform.BasisY = REXGeometry.GetUnitVector(yAxis);
            transform.BasisZ = REXGeometry.GetUnitVector(normal);
            transform.Origin = origin;
            return transform;
        }
        /// <summary>
        /// Y = normal × xAxis, and all three axes are normalised. xAxis is not adjusted, so the
        /// frame is orthonormal only if the caller passes an xAxis perpendicular to the normal.
        /// </summary>
        private TransformDbl GetTransformFromAxes(double[] origin, double[] normal, double[] xAxis)
        {
            double[] yAxis = REXGeometry.CrossProduct(normal, xAxis);
            TransformDbl transform = new TransformDbl();
            transform.BasisX = REXGeometry.GetUnitVector(xAxis);
            transform.BasisY = REXGeometry.GetUnitVector(yAxis);
            transform.BasisZ = REXGeometry.GetUnitVector(normal);
            transform.Origin = origin;
            return transform;
        }
        /// <summary>
        /// The normal is found as in GetStirrupTransform, without the flip to +Z. X always follows
        /// the first segment, so at least two points are needed. When the normal is still null, for
        /// example because all points lie on one line, a plane perpendicular to the first segment
        /// is built. Its X and Z are then exchanged so that X runs along the bar.
        /// </summary>
        private TransformDbl GetLongitudinalTransform(List<REXxyz> points, REXxyz normal)
        {
            bool found = false;
            TransformDbl transform = new TransformDbl();
            if (points.Count > 2 && normal == null)
            {
                REXxyz p1 = null, p2 = null, p3 = null;
                for (int i = 0; i < points.Count - 2; i++)
                {
                    p1 = points[i];
                    p2 = points[i + 1];
                    p3 = points[i + 2];
                    if (!REXGeometry.IsPointOnLine(p1.getDblArray(), p2.getDblArray(), p3.getDblArray()))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    REXxyz v1 = p2 - p1;
                    REXxyz v2 = p3 - p2;
                    REXxyz cross = v1.CrossProduct(v2);
                    normal = cross.GetUnitVector();
                }
            }
            REXxyz direction = points[1] - points[0];
            REXxyz start = points[0];
            if (normal == null)
            {
                TransformDbl planeTransform = REXGeometry.GetAnyTransformOfPlane(start.getDblArray(), direction.getDblArray());
                transform.Origin = planeTransform.Origin;
                transform.BasisX = planeTransform.BasisZ;
                transform.BasisZ = planeTransform.BasisX;
                transform.BasisY = planeTransform.BasisY;
            }
            else
            {
                // Y comes from the REXxyz * operator applied to the normal and the first-segment
                // direction.
                REXxyz yAxis = normal * direction;
                transform.Origin = start.getDblArray();
                transform.BasisX = direction.GetUnitVector().getDblArray();
                transform.BasisY = yAxis.GetUnitVector().getDblArray();
                transform.BasisZ = normal.GetUnitVector().getDblArray();
            }
            return transform;
        }

        /// <summary>
        /// Values sent to the database are multiplied by unitFactor, and values read back are
        /// divided by it. Once a shape is set, the code, mirroring, hook orientations, local frame,
        /// origin, X vector, dimensions and ContourLoc are read back into the rebar. A false result
        /// leaves the rebar only partly updated.
        /// </summary>
        private bool AnalyzeShape(REXFamilyType_Rebar rebar, bool hooksInShape, string shapeCode, bool nodeCover)
        {
            // The database name is the rebar's DBName followed by the suffix for the current
            // database access mode.
            GetDbAccess().SetShapeDatabase(rebar.Shape.Parameters.DBName + GetDatabaseName());
            int barId = GetDbAccess().CreateBar();
            ROBarEditor editor = GetDbAccess().CreateBarEditor();
            editor.Open(barId, 1);
            string workUnit = GetDbAccess().GetWorkingUnits();
            double unitFactor = 1 / Settings.GetUnitFactor(workUnit);
            ContourCont contour = rebar.Contour2D;
            RbctData data = editor.GetData();
            // One boundary segment per contour element plus one for the final end point. A
            // line–arc–line contour gets 4 segments. Segments 0–2 take each element's start point,
            // plus the middle point for the arc, and segment 3 reuses element 2 and takes its end
            // point.
            data.SetAttributeNumber("RBCR_ATT_BOUNDARYSEGMENT", Convert.ToInt16(contour.ElemList.Count + 1));
            RbctAttribute attribute = data.GetAttribute("RBCR_ATT_SHAPE_GEN", LastIndex);
            attribute.SetDoubleValue("RBCR_PAR_DIAMETER", rebar.BarType.Parameters.BarDiameter * unitFactor, LastIndex);
            for (short i = 0; i < (contour.ElemList.Count + 1); i++)
            {
                int index = i;
                REXxyz point = null, middle = null;
                bool isLast = false;
                // On the extra last pass, index steps back to the final element so its end point
                // can be read.
                if (i == contour.ElemList.Count)
                {
                    index--;
                    isLast = true;
                }
                if (contour.ElemList[index].ElemType == EContElemType.line)
                {
                    ContourLine line = contour.ElemList[index] as ContourLine;
                    if (isLast)
                    {
                        point = line.End;
                    }
                    else
                    {
                        point = line.Start;
                    }
                }
                else if (contour.ElemList[index].ElemType == EContElemType.arc)
                {
                    ContourArc arc = contour.ElemList[index] as ContourArc;
                    if (isLast)
                    {
                        point = arc.End;
                    }
                    else
                    {
                        point = arc.Start;
                        middle = arc.Middle;
                    }
                }
                else
                {
                    // Elements that are neither lines nor arcs leave their segment unwritten.
                    continue;
                }
                RbctAttribute segment = data.GetAttribute("RBCR_ATT_BOUNDARYSEGMENT", i);
                // Only X and Y are filled. Z stays 0 because the contour has already been
                // projected into its 2D plane.
                double[] coords = new double[3];
                coords[0] = (point.x * unitFactor);
                coords[1] = (point.y * unitFactor);
                segment.SetPoint3dValue("RBCR_PAR_BOUNDARYSEGMENT_FIRSTPOINT", coords, LastIndex);

                if (middle != null)
                {
                    coords = new double[3];
                    coords[0] = (middle.x * unitFactor);
                    coords[1] = (middle.y * unitFactor);
                    segment.SetPoint3dValue("RBCR_PAR_BOUNDARYSEGMENT_CURVESECONDPOINT", coords, LastIndex);
                }
                // The value is the bar type's stirrup or standard bend diameter, chosen by the
                // shape's stirrup flag.
                double bendDiameter = 0;
                if (rebar.Shape.Parameters.Stirrup)
                {
                    bendDiameter = rebar.BarType.Parameters.StirrupBendDiameter * unitFactor;
                }
                else
                {
                    bendDiameter = rebar.BarType.Parameters.StandardBendDiameter * unitFactor;
                }
                segment.SetDoubleValue("RBCR_PAR_BEND_RADIUS", bendDiameter, LastIndex);
                // Both cover flags are cleared on every segment. Only the first and last segments
                // can have node cover turned back on below.
                segment.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_COVER", 0, LastIndex);
                segment.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_NODECOVER", 0, LastIndex);
                // With a one-element contour, both segments have index 0, so each gets node cover.
                if (index == 0 || isLast)
                {
                    if (nodeCover)
                    {
                        segment.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_NODECOVER", 1, LastIndex);
                        // Node cover is minus half the bar diameter, scaled: a 12 bar with
                        // unitFactor 1 gives -6.
                        segment.SetDoubleValue("RBCR_PAR_BOUNDARYSEGMENT_NODECOVER", -0.5 * rebar.BarType.Parameters.BarDiameter * unitFactor, LastIndex);
                    }
                }
            }
            if (hooksInShape)
            {
                RbctAttribute defParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM", LastIndex);
                double hookLengthStart = unitFactor * rebar.BarType.Parameters.GetHookLength(rebar.Shape.Parameters.Stirrup, false, rebar.HookStart.Parameters.Angle);
                double hookLengthEnd = unitFactor * rebar.BarType.Parameters.GetHookLength(rebar.Shape.Parameters.Stirrup, false, rebar.HookEnd.Parameters.Angle);
                // A near-zero hook length is replaced with one program unit. With unitFactor 10, a
                // length of 0 is at or below 0.00001 and becomes 10.
                if (hookLengthStart <= 0.0001 / unitFactor)
                {
                    hookLengthStart = 1 * unitFactor;
                }
                if (hookLengthEnd <= 0.0001 / unitFactor)
                {
                    hookLengthEnd = 1 * unitFactor;
                }
                double hookAngleStart = rebar.HookStart.Parameters.AngleValue;
                double hookAngleEnd = rebar.HookEnd.Parameters.AngleValue;
                // Left-oriented hooks are sent with a negative angle, so 90 to the left becomes
                // -90.
                if (rebar.HookStart.Parameters.HookOrient == EHookOrient.HO_LEFT)
                {
                    hookAngleStart *= -1;
                }
                if (rebar.HookEnd.Parameters.HookOrient == EHookOrient.HO_LEFT)
                {
                    hookAngleEnd *= -1;
                }
                defParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL1", hookLengthStart, LastIndex);
                defParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL2", hookLengthEnd, LastIndex);
                defParams.SetDoubleValue("RBCR_PAR_BAR_HOOKA1", hookAngleStart, LastIndex);
                defParams.SetDoubleValue("RBCR_PAR_BAR_HOOKA2", hookAngleEnd, LastIndex);
            }
            editor.RefreshObject();
            editor.Close();
            int result = -1;
            long status = 0;
            // A non-empty code forces that shape. Otherwise the database detects one, and the
            // status is read only after a successful call.
            if (shapeCode != "")
            {
                result = GetDbAccess().SetBarShapeTo(barId, shapeCode);
                if (result > 0)
                {
                    status = GetDbAccess().GetLastStatus();
                }
            }
            else
            {
                // A null list means no filtering. A list, even an empty one, limits the detected
                // code to its entries.
                List<string> allowedCodes = GetAllowedShapeCodes(rebar.Shape.Parameters.DBName, hooksInShape, rebar.HookStart.Parameters.Angle, rebar.HookEnd.Parameters.Angle);
                if (allowedCodes == null)
                {
                    result = GetDbAccess().SetBarShape(barId);
                    if (result > 0)
                    {
                        status = GetDbAccess().GetLastStatus();
                    }
                }
                else
                {
                    result = GetDbAccess().SetBarShape(barId);
                    if (result > 0)
                    {
                        status = GetDbAccess().GetLastStatus();
                        editor.Open(barId, 1);
                        attribute = data.GetAttribute("RBCR_ATT_BAR_CODE", LastIndex);
                        string foundCode = attribute.GetStringValue("RBCR_PAR_CODE", LastIndex);
                        editor.Close();
                        // A detected code outside the list is replaced by the first allowed code
                        // the database accepts, tried in list order. An empty list leaves result
                        // at -1, so analysis fails.
                        if (!allowedCodes.Contains(foundCode))
                        {
                            result = -1;
                            foreach (string candidate in allowedCodes)
                            {
                                result = GetDbAccess().SetBarShapeTo(barId, candidate);
                                if (result > 0)
                                {
                                    status = GetDbAccess().GetLastStatus();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (result > 0)
            {
                editor.Open(barId, 1);
                // Bit 0 of the status is treated as the hook ends having been swapped by the
                // match.
                bool swapHooks = (status & 1) != 0;
                attribute = data.GetAttribute("RBCR_ATT_BAR_CODE", LastIndex);
                rebar.Shape.Parameters.Code = attribute.GetStringValue("RBCR_PAR_CODE", LastIndex);
                if (hooksInShape)
                {
                    // Hook lengths are zeroed and parameters are then taken from geometry, so the
                    // shape dimensions come from the contour rather than the placeholder lengths
                    // written above.
                    RbctAttribute resetParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM", LastIndex);
                    resetParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL1", 0, LastIndex);
                    resetParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL2", 0, LastIndex);
                    editor.RefreshObject();
                    attribute = data.GetAttribute("RBCR_ATT_PARAMS_GEOMETRY_CREATION", LastIndex);
                    attribute.SetLongValue("RBCR_PAR_PARAMS_FROM_GEOMETRY", 1, LastIndex);
                }
                attribute = data.GetAttribute("RBCR_ATT_ORIENTATION", LastIndex);
                long orientation = attribute.GetLongValue("RBCR_PAR_LONG", LastIndex);
                // A positive orientation counts as mirrored. When mirrored matches are switched
                // off, the code is cleared and false is returned, which sends
                // CreateRebarFromContour on to the reversed attempt.
                if (orientation > 0)
                {
                    if (!Settings.MirroredShapeAnalysis)
                    {
                        rebar.Shape.Parameters.Code = "";
                        editor.Close();
                        return false;
                    }
                    rebar.Mirrored = true;
                }
                else
                {
                    rebar.Mirrored = false;
                }
                if (hooksInShape)
                {
                    RbctAttribute hookParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM", LastIndex);
                    double angleStart = rebar.HookStart.Parameters.AngleValue;
                    double angleEnd = rebar.HookEnd.Parameters.AngleValue;
                    if (rebar.HookStart.Parameters.HookOrient == EHookOrient.HO_LEFT)
                    {
                        angleStart *= -1;
                    }
                    if (rebar.HookEnd.Parameters.HookOrient == EHookOrient.HO_LEFT)
                    {
                        angleEnd *= -1;
                    }
                    double resultAngle1 = hookParams.GetDoubleValue("RBCR_PAR_BAR_HOOKA1", LastIndex);
                    double resultAngle2 = hookParams.GetDoubleValue("RBCR_PAR_BAR_HOOKA2", LastIndex);
                    // A sign mismatch between a returned hook angle and the input angle at the same
                    // end, or at the opposite end when the ends are swapped, means the hook sides
                    // came back reversed.
                    bool firstReversed = (resultAngle1 * (swapHooks ? angleEnd : angleStart)) < 0;
                    bool secondReversed = (resultAngle2 * (swapHooks ? angleStart : angleEnd)) < 0;
                    bool reversed = (firstReversed || secondReversed);
                    UpdateHookOrientation(rebar, reversed, swapHooks);
                }
                // A mirrored match flips both hook orientations again, on top of any reversal just
                // applied, without swapping them.
                if (rebar.Mirrored)
                {
                    UpdateHookOrientation(rebar, true);
                }
                attribute = data.GetAttribute("RBCR_ATT_BAR_TEMPLATE_LCS", LastIndex);
                Array matrix = attribute.GetMatrix3dValue("RBCR_PAR_MATRIX", LastIndex) as Array;
                // Rows 0 and 1 of the returned matrix give the X and Y bases, and Z is their cross
                // product.
                rebar.TransLoc_2D.BasisX = new double[] { Convert.ToDouble(matrix.GetValue(0, 0)), Convert.ToDouble(matrix.GetValue(0, 1)), Convert.ToDouble(matrix.GetValue(0, 2)) };
                rebar.TransLoc_2D.BasisY = new double[] { Convert.ToDouble(matrix.GetValue(1, 0)), Convert.ToDouble(matrix.GetValue(1, 1)), Convert.ToDouble(matrix.GetValue(1, 2)) };
                rebar.TransLoc_2D.BasisZ = REXGeometry.CrossProduct(rebar.TransLoc_2D.BasisX, rebar.TransLoc_2D.BasisY);
                // Column 3 holds the translation, which is scaled back to program units.
                rebar.TransLoc_2D.Origin = new double[] { (Convert.ToDouble(matrix.GetValue(0, 3)) / unitFactor), (Convert.ToDouble(matrix.GetValue(1, 3)) / unitFactor), (Convert.ToDouble(matrix.GetValue(2, 3)) / unitFactor) };
                Array originArray = attribute.GetPoint3dValue("RBCR_PAR_ORIGIN", LastIndex) as Array;
                rebar.Origin = new REXxyz(Convert.ToDouble(originArray.GetValue(0)) / unitFactor, Convert.ToDouble(originArray.GetValue(1)) / unitFactor, Convert.ToDouble(originArray.GetValue(2)) / unitFactor);
                Array vectorArray = attribute.GetPoint3dValue("RBCR_PAR_X_VECTOR", LastIndex) as Array;
                // The X vector is a direction, so it is not divided by unitFactor.
                rebar.Vector = new REXxyz(Convert.ToDouble(vectorArray.GetValue(0)), Convert.ToDouble(vectorArray.GetValue(1)), Convert.ToDouble(vectorArray.GetValue(2)));
                int paramCount = data.GetAttributeNumber("RBCR_ATT_BAR_TEMPLATE_PARAM");
                // Every template parameter is divided by unitFactor and stored in Dimensions under
                // its own name.
                for (short j = 0; j < paramCount; j++)
                {
                    RbctAttribute shapeParam = data.GetAttribute("RBCR_ATT_BAR_TEMPLATE_PARAM", j);
                    string paramName = shapeParam.GetStringValue("RBCR_PAR_NAME", LastIndex);
                    double paramValue = shapeParam.GetDoubleValue("RBCR_PAR_SHAPEPARAM", LastIndex) / unitFactor;
                    rebar.Shape.Parameters.Dimensions.SetValue(paramName, paramValue);
                }
                // ContourLoc starts from the 2D contour and is transformed with TransLoc_2D, using
                // the opposite flag from the one used for Contour2D.
                rebar.ContourLoc = new Contour_3D(rebar.Contour2D);
                rebar.ContourLoc.Transform(rebar.TransLoc_2D, false);
                editor.Close();
                rebar.SetTransform3D_Loc();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a new list. Each point is mapped into the transform's local frame when toLocal
        /// is true, and into global space otherwise.
        /// </summary>
        private List<REXxyz> TransformPoints(List<REXxyz> points, TransformDbl transform, bool toLocal)
        {
            List<REXxyz> result = new List<REXxyz>();
            foreach (REXxyz point in points)
            {
                if (toLocal)
                {
                    result.Add(new REXxyz(REXGeometry.TransformSinglePt2Local(point.getDblArray(), transform)));
                }
                else
                {
                    result.Add(new REXxyz(REXGeometry.TransformSinglePt2Global(point.getDblArray(), transform)));
                }
            }
            return result;
        }


        /// <summary>
        /// The suffix depends on Settings.DatabaseAccess and is appended to the rebar's DBName in
        /// AnalyzeShape.
        /// </summary>
        protected string GetDatabaseName() 
        { 
            return DbShapeHelper.GetDatabaseSuffix(Settings.DatabaseAccess); 
        }

        /// <summary>
        /// Passes the field as it is, which is null if no analysis has run on this builder.
        /// </summary>
        public void ReleaseDbAccess() 
        { 
            DbShapeHelper.Release(dbAccess); 
        }

        /// <summary>
        /// True only when enabled and the name is barlib7_aci or barlib7_sabs.
        /// </summary>
        private bool IsHookedShapeDatabase(bool enabled, string dbName)
        {
            if (enabled){
                if (dbName == "barlib7_aci" || dbName == "barlib7_sabs"){
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same name test as IsHookedShapeDatabase, without the enable flag.
        /// </summary>
        private bool HasHooksInShape(string dbName)
        {
            if (dbName == "barlib7_aci" || dbName == "barlib7_sabs")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Negating BasisX and BasisZ while keeping BasisY turns the frame 180° about Y. A local
        /// point (3,1,0) becomes (-3,1,0), so the bar runs the other way in 2D. Calling this twice
        /// returns Inversed, the normal and both bases to where they started.
        /// </summary>
        private void ReverseRebar(REXFamilyType_Rebar rebar, REXxyz normal)
        {
            rebar.Inversed = !rebar.Inversed;
            rebar.HookStart.Parameters.ReverseOrient();
            rebar.HookEnd.Parameters.ReverseOrient();
            rebar.Shape.Parameters.ReverseHookOrient();
            if (normal != null)
            {
                normal.x = normal.x * -1;
                normal.y = normal.y * -1;
                normal.z = normal.z * -1;
            }
            rebar.Trans3D_2D.BasisX = REXGeometry.Multiply(rebar.Trans3D_2D.BasisX, -1);
            rebar.Trans3D_2D.BasisZ = REXGeometry.Multiply(rebar.Trans3D_2D.BasisZ, -1);
        }
        /// <summary>
        /// With reverse set, both hook orientations flip and are copied into the shape parameters.
        /// With swap set, the start and end hook objects change places and the shape angles are
        /// rewritten from them.
        /// </summary>
        private void UpdateHookOrientation(REXFamilyType_Rebar rebar, bool reverse, bool swap = false)
        {
            if (swap)
            {
                if (reverse)
                {
                    rebar.HookStart.Parameters.ReverseOrient();
                    rebar.HookEnd.Parameters.ReverseOrient();
                    rebar.Shape.Parameters.HookOrientStart = rebar.HookStart.Parameters.HookOrient;
                    rebar.Shape.Parameters.HookOrientEnd = rebar.HookEnd.Parameters.HookOrient;
                }
                REXFamilyType_RebarHook hook = rebar.HookStart;
                rebar.HookStart = rebar.HookEnd;
                rebar.HookEnd = hook;
                rebar.Shape.Parameters.HookStart = rebar.HookStart.Parameters.Angle;
                rebar.Shape.Parameters.HookEnd = rebar.HookEnd.Parameters.Angle;
            }
            else
            {
                if (reverse)
                {
                    rebar.HookStart.Parameters.ReverseOrient();
                    rebar.HookEnd.Parameters.ReverseOrient();
                    rebar.Shape.Parameters.HookOrientStart = rebar.HookStart.Parameters.HookOrient;
                    rebar.Shape.Parameters.HookOrientEnd = rebar.HookEnd.Parameters.HookOrient;
                }
            }
        }
        /// <summary>
        /// Returns null when code filtering is off. Databases barlib7_nf and barlib7_ns look up
        /// families under barlib7_iso. The result lists every non-empty code among rebar-shape
        /// families whose db parameter matches. It can be empty, for example when no such families
        /// exist.
        /// </summary>
        private List<string> GetAllowedShapeCodes(string dbName, bool hooksInShape, EHookAngles startAngle, EHookAngles endAngle)
        {
            if (!Settings.CodeFilteredShapeAnalysis)
            {
                return null;
            }
            string database = dbName;
            if (dbName == "barlib7_nf" || dbName == "barlib7_ns")
            {
                database = "barlib7_iso";
            }
            List<string> codes = new List<string>();

            FamilyCollection families = Settings.GetFamilies(ECategoryType.REBAR_SHAPE);
            if (families != null)
            {
                foreach (FamilyCollection family in families)
                {
                    string code = family.GetParameter("code");
                    string db = family.GetParameter("db");
                    if (code != "" && db == database)
                    {
                        codes.Add(code);
                    }
                }
            }
            return codes;
        }
        /// <summary>
        /// A null or empty code always counts as available. Otherwise the code must resolve to a
        /// shape family for the given database.
        /// </summary>
        private bool IsShapeAvailable(string dbName, string shapeCode)
        {
            if (string.IsNullOrEmpty(shapeCode))
                return true;
            FamilyCollection shape = Settings.FindShape(shapeCode, dbName);
            if (shape != null)
            {
                return true;
            }
            return false;
        }
    }

}
