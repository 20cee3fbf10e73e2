/*
 * Builds rebar family objects from 3D contours by flattening each contour onto a plane and asking
 * a COM bar-shape database to recognise a shape code, dimensions, hook data and a local transform.
 * The public GetRebar overloads set the base parameters, project the contour through
 * Transform3Dto2D and then run GetShapeDue2Contour. If recognition fails, the bar is reversed
 * (normal and two transform axes negated, hook orientations flipped) and tried once more, then
 * reversed back if that also fails. Round and spiral bars skip recognition and only get a plane
 * transform and radius. One lazily created shape-database proxy is shared by all calls until Close
 * hands it to ReleaseComObject.
 */
using System;
using System.Collections.Generic;
using REX.Common;
using REX.Common.DbShape.InvokeProxy;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using ROBarShapeDbLib;

namespace REX.ContentGenerator.Converters
{
	internal class REXRebarFactory
	{
		/// <summary>
		/// Created on first use by ShapeDBAccess and then reused for every recognition run.
		/// </summary>
		private ROBarShapeDbAccess _ShapeDBAccess;

		protected RexConversionSettings _Settings;

		/// <summary>
		/// Builds the proxy on first access. If its inner COM object is null, an error is reported
		/// through the settings, but the proxy is still stored and returned.
		/// </summary>
		private ROBarShapeDbAccess ShapeDBAccess
		{
			get
			{
				if (_ShapeDBAccess == null)
				{
					_ShapeDBAccess = new ROBarShapeDbAccess();
					if (((REXCOMProxyClass<IROBarShapeDbAccess>)(object)_ShapeDBAccess).Object == null)
					{
						_Settings.Error("IROBarShapeDBAccess instance not created.");
					}
				}
				return _ShapeDBAccess;
			}
		}

		public REXRebarFactory(RexConversionSettings settings)
		{
			_Settings = settings;
		}

		/// <summary>
		/// Fewer than two points cannot form a segment, so null is returned; otherwise the points
		/// are wrapped in a Contour_3D and passed to the contour overload.
		/// </summary>
		public REXFamilyType_Rebar GetRebar(List<REXxyz> Cont3D, REXxyz Normal, REXxyz X, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string DBshapeName, string shape, bool closedShape, bool detect)
		{
			if (Cont3D.Count <= 1)
			{
				return null;
			}
			return GetRebar(new Contour_3D(Cont3D), Normal, X, BarType, stirrup, hookStart, hookEnd, DBshapeName, shape, closedShape, detect);
		}

		/// <summary>
		/// Any exception during projection or recognition is swallowed and turned into a null
		/// result. A contour with no elements also yields null.
		/// </summary>
		public REXFamilyType_Rebar GetRebar(Contour_3D Cont3D, REXxyz Normal, REXxyz X, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string DBshapeName, string shape, bool closedShape, bool detect)
		{
			try
			{
				if (Cont3D.ElemList.Count < 1)
				{
					return null;
				}
				REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
				// Clearing the transform makes Transform3Dto2D derive one from the contour; a
				// reversal later keeps the flipped transform for the retry.
				rebar.Trans3D_2D = null;
				SetRebarParams(rebar, BarType, stirrup, hookStart, hookEnd, DBshapeName);
				// True only for the barlib7_aci and barlib7_sabs databases; the same two databases
				// also switch hook handling on below.
				rebar.Shape.Parameters.original = GetOriginal(hookLevel: true, DBshapeName);
				bool includeHooks = SetHooks(DBshapeName);
				rebar.Contour3D = Cont3D;
				if (GetRebar(rebar, Normal, X, BarType, stirrup, hookStart, hookEnd, DBshapeName, includeHooks, shape, closedShape, detect))
				{
					return rebar;
				}
				// ReverseBar negates the caller's Normal object in place. If this second attempt
				// succeeds, the caller's Normal stays negated.
				ReverseBar(rebar, Normal);
				if (GetRebar(rebar, Normal, X, BarType, stirrup, hookStart, hookEnd, DBshapeName, includeHooks, shape, closedShape, detect))
				{
					return rebar;
				}
				// The second reversal restores the original orientation. The bar is still
				// returned, but any shape code was cleared by SetRebarParams or by the
				// mirrored-match rejection.
				ReverseBar(rebar, Normal);
				return rebar;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Rebuilds Contour2D from Contour3D on every attempt, so each try uses the current
		/// transform, which is flipped after a reversal. With detect off, projection alone counts
		/// as success.
		/// </summary>
		private bool GetRebar(REXFamilyType_Rebar rb, REXxyz Normal, REXxyz X, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string DBshapeName, bool includeHooks, string shape, bool closedShape, bool detect)
		{
			Transform3Dto2D(rb, Normal, X);
			if (detect)
			{
				if (IsShapeSupported(DBshapeName, shape) && GetShapeDue2Contour(rb, includeHooks, shape, closedShape))
				{
					RepairDimensions(rb);
					return true;
				}
			}
			else
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For sabs shape code 60 only, half the bar diameter is added to dimension B. For a 16
		/// bar, B grows by 8.
		/// </summary>
		private void RepairDimensions(REXFamilyType_Rebar rb)
		{
			if (rb.Shape.Parameters.DBName == "barlib7_sabs" && rb.Shape.Parameters.Code == "60")
			{
				rb.Shape.Parameters.Dimensions.B += rb.BarType.Parameters.BarDiameter / 2.0;
			}
		}

		/// <summary>
		/// Recognition is skipped: the bar lies in a plane through insertPt with the given normal.
		/// R is measured to the bar axis, e.g. diameter 300 with a 12 bar gives 150 + 6 = 156. G
		/// holds the lap splice.
		/// </summary>
		public REXFamilyType_Rebar GetRoundRebar(REXxyz insertPt, REXxyz normal, double diameter, double lapSplice, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
		{
			REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
			rebar.Contour2D = new Contour_3D();
			rebar.Trans3D_2D = REXGeometry.GetAnyTransformOfPlane(insertPt.getDblArray(), normal.getDblArray());
			rebar.TransLoc_2D = new TransformDbl();
			rebar.SetTransform3D_Loc();
			rebar.Shape.Parameters.Dimensions.R = diameter / 2.0 + BarType.Parameters.BarDiameter / 2.0;
			rebar.Shape.Parameters.Dimensions.G = lapSplice;
			SetRebarParams(rebar, BarType, stirrup, hookStart, hookEnd, "barlib7_iso");
			rebar.Shape.Parameters.Code = "Round";
			return rebar;
		}

		/// <summary>
		/// Same setup as GetRoundRebar, but height and pitch are stored instead of a lap splice and
		/// the code is Spiral.
		/// </summary>
		public REXFamilyType_Rebar GetSpiralRebar(REXxyz insertPt, REXxyz normal, double diameter, double height, double pitch, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
		{
			REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
			rebar.Contour2D = new Contour_3D();
			rebar.Trans3D_2D = REXGeometry.GetAnyTransformOfPlane(insertPt.getDblArray(), normal.getDblArray());
			rebar.TransLoc_2D = new TransformDbl();
			rebar.SetTransform3D_Loc();
			rebar.Shape.Parameters.Dimensions.R = diameter / 2.0 + BarType.Parameters.BarDiameter / 2.0;
			rebar.SpiralHeight = height;
			rebar.SpiralPitch = pitch;
			SetRebarParams(rebar, BarType, stirrup, hookStart, hookEnd, "barlib7_iso");
			rebar.Shape.Parameters.Code = "Spiral";
			return rebar;
		}

		/// <summary>
		/// Mirrors hook angles and orientations into Shape.Parameters and resets Code to empty. A
		/// bar whose recognition never succeeds is therefore left without a code.
		/// </summary>
		private void SetRebarParams(REXFamilyType_Rebar rb, REXFamilyType_RebarBarType BarType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string DBshapeName)
		{
			rb.BarType = BarType;
			rb.HookStart = new REXFamilyType_RebarHook(hookStart);
			rb.HookEnd = new REXFamilyType_RebarHook(hookEnd);
			rb.Shape.Parameters.DBName = DBshapeName;
			rb.Shape.Parameters.Stirrup = stirrup;
			rb.Shape.Parameters.HookStart = hookStart.Parameters.Angle;
			rb.Shape.Parameters.HookEnd = hookEnd.Parameters.Angle;
			rb.Shape.Parameters.HookOrientStart = hookStart.Parameters.HookOrient;
			rb.Shape.Parameters.HookOrientEnd = hookEnd.Parameters.HookOrient;
			rb.Shape.Parameters.Code = "";
			rb.HookStart.Parameters.Stirrup = stirrup;
			rb.HookEnd.Parameters.Stirrup = stirrup;
		}

		/// <summary>
		/// A transform is computed only when none is set yet, so the one negated by ReverseBar
		/// survives into the retry.
		/// </summary>
		private void Transform3Dto2D(REXFamilyType_Rebar rb, REXxyz normal, REXxyz X)
		{
			if (rb.Trans3D_2D == null)
			{
				rb.Trans3D_2D = GetTransformObj(rb.GetContour3D(), normal);
			}
			rb.Contour2D = new Contour_3D(rb.Contour3D);
			rb.Contour2D.Transform(rb.Trans3D_2D, true);
		}

		/// <summary>
		/// Takes the first three consecutive non-collinear points and derives the plane normal from
		/// their two edge vectors. It then builds a plane transform at the first point, using X as
		/// BasisX when given.
		/// </summary>
		private TransformDbl GetTransformObj2(List<REXxyz> points, REXxyz normal, REXxyz X)
		{
			bool found = false;
			if (points.Count > 2 && normal == null)
			{
				REXxyz p1 = null;
				REXxyz p2 = null;
				REXxyz p3 = null;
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
					normal = (p2 - p1).CrossProduct(p3 - p2).GetUnitVector();
					// A normal within EpsilonLength of straight down is turned up, e.g. (0,0,-1)
					// becomes (0,0,1). Only z is negated, since x and y are then near zero.
					if (Math.Abs(1.0 - Math.Abs(normal.z)) < REXGeometry.EpsilonLength && normal.z < 0.0)
					{
						normal.z *= -1.0;
					}
				}
			}
			REXxyz origin = points[0];
			if (X == null)
			{
				return GetAnyTransformOfPlane(origin.getDblArray(), normal.getDblArray());
			}
			return GetAnyTransformOfPlane(origin.getDblArray(), normal.getDblArray(), X.getDblArray());
		}

		/// <summary>
		/// Builds a basis for the plane through Origin with this normal. A helper point is offset
		/// one unit along X, or along Y when the normal is nearly ±X. Its z is solved from the
		/// plane equation, or kept at the origin's z for vertical planes. For normal (0,0,1) at
		/// (2,3,5) this gives inPlane (1,0,0) and BasisY = (0,0,1)×(1,0,0) = (0,1,0).
		/// </summary>
		private TransformDbl GetAnyTransformOfPlane(double[] Origin, double[] Normal)
		{
			double d = REXGeometry.GetD(Origin, Normal);
			double a = Normal[0];
			double b = Normal[1];
			double c = Normal[2];
			double x;
			double y;
			if (Math.Abs(1.0 - Math.Abs(Normal[0])) < REXGeometry.EpsilonLength)
			{
				x = Origin[0];
				y = Origin[1] + 1.0;
			}
			else
			{
				x = Origin[0] + 1.0;
				y = Origin[1];
			}
			double z = 0.0;
			if (Math.Abs(c) > REXGeometry.EpsilonLength)
			{
				z = (0.0 - (a * x + b * y + d)) / c;
			}
			else
			{
				z = Origin[2];
			}
			double[] inPlane = REXGeometry.NewPoint(x - Origin[0], y - Origin[1], z - Origin[2]);
			double[] perpendicular = REXGeometry.CrossProduct(Normal, inPlane);
			return new TransformDbl
			{
				BasisX = REXGeometry.GetUnitVector(inPlane),
				BasisY = REXGeometry.GetUnitVector(perpendicular),
				BasisZ = REXGeometry.GetUnitVector(Normal),
				Origin = Origin
			};
		}

		/// <summary>
		/// X is not projected onto the plane, so BasisX is orthogonal to BasisZ only when the given
		/// X already is. BasisY is Normal × X, normalised.
		/// </summary>
		private TransformDbl GetAnyTransformOfPlane(double[] Origin, double[] Normal, double[] X)
		{
			double[] vector = REXGeometry.CrossProduct(Normal, X);
			return new TransformDbl
			{
				BasisX = REXGeometry.GetUnitVector(X),
				BasisY = REXGeometry.GetUnitVector(vector),
				BasisZ = REXGeometry.GetUnitVector(Normal),
				Origin = Origin
			};
		}

		/// <summary>
		/// Needs at least two points, because BasisX follows the first segment. The normal comes
		/// from the first non-collinear triple unless one is supplied. A two-point or fully
		/// collinear contour has no normal, so the plane transform is built with the segment as its
		/// normal, and X and Z are swapped to keep X along the bar.
		/// </summary>
		private TransformDbl GetTransformObj(List<REXxyz> points, REXxyz normal)
		{
			bool found = false;
			TransformDbl result = new TransformDbl();
			if (points.Count > 2 && normal == null)
			{
				REXxyz p1 = null;
				REXxyz p2 = null;
				REXxyz p3 = null;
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
					normal = (p2 - p1).CrossProduct(p3 - p2).GetUnitVector();
				}
			}
			REXxyz direction = points[1] - points[0];
			REXxyz origin = points[0];
			if (normal == null)
			{
				TransformDbl planeTransform = REXGeometry.GetAnyTransformOfPlane(origin.getDblArray(), direction.getDblArray());
				result.Origin = planeTransform.Origin;
				result.BasisX = planeTransform.BasisZ;
				result.BasisZ = planeTransform.BasisX;
				result.BasisY = planeTransform.BasisY;
			}
			else
			{
				// BasisY is the REXxyz product of normal and segment direction, normalised below
				// along with the other axes.
				REXxyz perpendicular = normal * direction;
				result.Origin = origin.getDblArray();
				result.BasisX = direction.GetUnitVector().getDblArray();
				result.BasisY = perpendicular.GetUnitVector().getDblArray();
				result.BasisZ = normal.GetUnitVector().getDblArray();
			}
			return result;
		}

		/// <summary>
		/// Writes the flattened contour, diameter, bend values and optional hooks into a new bar in
		/// the shape database, then asks it to match a shape. On success, the code, mirroring, hook
		/// order, local transform and named dimensions are read back into the rebar. Values are
		/// multiplied by unitCoeff going in and divided by it coming out.
		/// </summary>
		private bool GetShapeDue2Contour(REXFamilyType_Rebar rebar, bool setHooks, string initShape, bool closedShape)
		{
			// The database file is the DBName plus the extension chosen by the settings' database
			// access mode.
			ShapeDBAccess.SetShapeDatabase(rebar.Shape.Parameters.DBName + GetExt());
			int barId = ShapeDBAccess.CreateBar();
			ROBarEditor editor = ShapeDBAccess.CreateBarEditor();
			editor.Open(barId, 1);
			// Converts model lengths to the database's working units. If GetUnitCoeff returned
			// 0.001, unitCoeff would be 1000 and a point at x = 0.25 would be written as 250.
			double unitCoeff = 1.0 / _Settings.GetUnitCoeff(ShapeDBAccess.GetWorkingUnits());
			RbctData data = editor.GetData();
			ContourCont contour2D = rebar.Contour2D;
			// N contour elements give N + 1 boundary points, for example three lines give four:
			// each element's start plus the last element's end.
			data.SetAttributeNumber("RBCR_ATT_BOUNDARYSEGMENT", Convert.ToInt16(contour2D.ElemList.Count + 1));
			RbctAttribute attribute = data.GetAttribute("RBCR_ATT_SHAPE_GEN");
			attribute.SetDoubleValue("RBCR_PAR_DIAMETER", rebar.BarType.Parameters.BarDiameter * unitCoeff);
			// The extra final iteration reuses the last element and takes its End. Elements that
			// are neither line nor arc are skipped, leaving that segment's attribute unset.
			for (short segment = 0; segment < contour2D.ElemList.Count + 1; segment = (short)(segment + 1))
			{
				int index = segment;
				REXxyz point = null;
				REXxyz middle = null;
				bool isLast = false;
				if (segment == contour2D.ElemList.Count)
				{
					index--;
					isLast = true;
				}
				if (contour2D.ElemList[index].ElemType == EContElemType.line)
				{
					ContourLine contourLine = contour2D.ElemList[index] as ContourLine;
					point = (isLast ? contourLine.End : contourLine.Start);
				}
				else
				{
					if (contour2D.ElemList[index].ElemType != EContElemType.arc)
					{
						continue;
					}
					ContourArc contourArc = contour2D.ElemList[index] as ContourArc;
					if (isLast)
					{
						point = contourArc.End;
					}
					else
					{
						point = contourArc.Start;
						middle = contourArc.Middle;
					}
				}
				RbctAttribute segmentAttribute = data.GetAttribute("RBCR_ATT_BOUNDARYSEGMENT", segment);
				// Points are written with z = 0 because Contour2D already lies in the local plane.
				segmentAttribute.SetPoint3dValue("RBCR_PAR_BOUNDARYSEGMENT_FIRSTPOINT", new double[3]
				{
					point.x * unitCoeff,
					point.y * unitCoeff,
					0.0
				});
				// Only arcs supply a middle point, which fixes the curve between this point and
				// the next.
				if (middle != null)
				{
					segmentAttribute.SetPoint3dValue("RBCR_PAR_BOUNDARYSEGMENT_CURVESECONDPOINT", new double[3]
					{
						middle.x * unitCoeff,
						middle.y * unitCoeff,
						0.0
					});
				}
				double bendValue;
				if (rebar.Shape.Parameters.Stirrup)
				{
					bendValue = rebar.BarType.Parameters.StirrupBendDiameter * unitCoeff;
				}
				else
				{
					bendValue = rebar.BarType.Parameters.StandardBendDiameter * unitCoeff;
				}
				segmentAttribute.SetDoubleValue("RBCR_PAR_BEND_RADIUS", bendValue);
				segmentAttribute.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_COVER", 0);
				segmentAttribute.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_NODECOVER", 0);
				// For closed shapes outside sabs, the first and last boundary points get a node
				// cover of minus half the bar diameter. A 12 bar gets -6 before unit scaling. In a
				// one-element contour, both points qualify.
				if (((index == 0 && rebar.Shape.Parameters.DBName != "barlib7_sabs") || (isLast && rebar.Shape.Parameters.DBName != "barlib7_sabs")) && closedShape)
				{
					segmentAttribute.SetLongValue("RBCR_PAR_BOUNDARYSEGMENT_HAVE_NODECOVER", 1);
					segmentAttribute.SetDoubleValue("RBCR_PAR_BOUNDARYSEGMENT_NODECOVER", -0.5 * rebar.BarType.Parameters.BarDiameter * unitCoeff);
				}
			}
			// Hook lengths at or below 0.0001 / unitCoeff are replaced by unitCoeff, which is one
			// model unit after scaling.
			if (setHooks)
			{
				RbctAttribute hookParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM");
				double hookLengthStart = unitCoeff * rebar.BarType.Parameters.GetHookLength(rebar.Shape.Parameters.Stirrup, false, rebar.HookStart.Parameters.Angle);
				double hookLengthEnd = unitCoeff * rebar.BarType.Parameters.GetHookLength(rebar.Shape.Parameters.Stirrup, false, rebar.HookEnd.Parameters.Angle);
				if (hookLengthStart <= 0.0001 / unitCoeff)
				{
					hookLengthStart = 1.0 * unitCoeff;
				}
				if (hookLengthEnd <= 0.0001 / unitCoeff)
				{
					hookLengthEnd = 1.0 * unitCoeff;
				}
				double hookAngleStart = rebar.HookStart.Parameters.AngleValue;
				double hookAngleEnd = rebar.HookEnd.Parameters.AngleValue;
				// Hook angles are signed: a right orientation is passed as a negative angle, and
				// the same convention is used when reading the result back.
				if (rebar.HookStart.Parameters.HookOrient == EHookOrient.right)
				{
					hookAngleStart = 0.0 - hookAngleStart;
				}
				if (rebar.HookEnd.Parameters.HookOrient == EHookOrient.right)
				{
					hookAngleEnd = 0.0 - hookAngleEnd;
				}
				hookParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL1", hookLengthStart);
				hookParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL2", hookLengthEnd);
				hookParams.SetDoubleValue("RBCR_PAR_BAR_HOOKA1", hookAngleStart);
				hookParams.SetDoubleValue("RBCR_PAR_BAR_HOOKA2", hookAngleEnd);
			}
			// Refreshing and closing commits the written data before the database is asked to
			// match a shape.
			editor.RefreshObject();
			editor.Close();
			int result = -1;
			long status = 0L;
			// An explicit shape is forced directly. Otherwise the database recognises freely and,
			// when a code filter list exists, the match must be in it. If it is not, the listed
			// codes are forced in order and the first positive result wins. An empty list
			// therefore fails with -1.
			if (initShape != "")
			{
				result = ShapeDBAccess.SetBarShapeTo(barId, initShape);
				if (result > 0)
				{
					// The status is read right after a successful match; its lowest bit is used
					// below to tell that the ends were swapped.
					status = ShapeDBAccess.GetLastStatus();
				}
			}
			else
			{
				List<string> shapeCodeList = GetShapeCodeList(rebar.Shape.Parameters.DBName, setHooks, rebar.HookStart.Parameters.Angle, rebar.HookEnd.Parameters.Angle);
				if (shapeCodeList == null)
				{
					result = ShapeDBAccess.SetBarShape(barId);
					if (result > 0)
					{
						status = ShapeDBAccess.GetLastStatus();
					}
				}
				else
				{
					result = ShapeDBAccess.SetBarShape(barId);
					if (result > 0)
					{
						status = ShapeDBAccess.GetLastStatus();
						editor.Open(barId, 1);
						attribute = data.GetAttribute("RBCR_ATT_BAR_CODE");
						string code = attribute.GetStringValue("RBCR_PAR_CODE");
						editor.Close();
						if (!shapeCodeList.Contains(code))
						{
							result = -1;
							foreach (string shapeCode in shapeCodeList)
							{
								result = ShapeDBAccess.SetBarShapeTo(barId, shapeCode);
								if (result > 0)
								{
									status = ShapeDBAccess.GetLastStatus();
									break;
								}
							}
						}
					}
				}
			}
			// Only a positive result counts as a match. The editor is closed on every return from
			// this branch.
			if (result > 0)
			{
				editor.Open(barId, 1);
				bool reversedEnds = (status & 1) != 0;
				attribute = data.GetAttribute("RBCR_ATT_BAR_CODE");
				rebar.Shape.Parameters.Code = attribute.GetStringValue("RBCR_PAR_CODE");
				// Hook lengths are zeroed and parameters are set to come from geometry before the
				// template dimensions are read below.
				if (setHooks)
				{
					RbctAttribute resetParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM");
					resetParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL1", 0.0);
					resetParams.SetDoubleValue("RBCR_PAR_BAR_HOOKL2", 0.0);
					editor.RefreshObject();
					attribute = data.GetAttribute("RBCR_ATT_PARAMS_GEOMETRY_CREATION");
					attribute.SetLongValue("RBCR_PAR_PARAMS_FROM_GEOMETRY", 1);
				}
				attribute = data.GetAttribute("RBCR_ATT_ORIENTATION");
				// A positive value means the match is mirrored. Unless mirrored analysis is
				// allowed, the code is cleared and false is returned, so the caller tries the
				// reversed bar.
				if (attribute.GetLongValue("RBCR_PAR_LONG") > 0)
				{
					if (!_Settings.MirroredShapeAnalysis)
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
				if (setHooks)
				{
					RbctAttribute shapeParams = data.GetAttribute("RBCR_ATT_BAR_DEFPARAM");
					double angleStart = rebar.HookStart.Parameters.AngleValue;
					double angleEnd = rebar.HookEnd.Parameters.AngleValue;
					if (rebar.HookStart.Parameters.HookOrient == EHookOrient.right)
					{
						angleStart = 0.0 - angleStart;
					}
					if (rebar.HookEnd.Parameters.HookOrient == EHookOrient.right)
					{
						angleEnd = 0.0 - angleEnd;
					}
					double actualAngleStart = shapeParams.GetDoubleValue("RBCR_PAR_BAR_HOOKA1");
					double actualAngleEnd = shapeParams.GetDoubleValue("RBCR_PAR_BAR_HOOKA2");
					// Signs of the requested and matched hook angles are compared end to end, crosswise
					// when the ends are reversed; any opposite sign means hook orientations must be
					// flipped.
					bool startSignDiffers = actualAngleStart * (reversedEnds ? angleEnd : angleStart) < 0.0;
					bool endSignDiffers = actualAngleEnd * (reversedEnds ? angleStart : angleEnd) < 0.0;
					bool reverseOrient = startSignDiffers | endSignDiffers;
					// Swaps start and end hooks when status bit 0 is set, and flips both
					// orientations when either end's sign disagrees.
					ReverseHooks(rebar, reverseOrient, reversedEnds);
				}
				// A mirrored match also inverts both hook orientations, on top of any swap done
				// above.
				if (rebar.Mirrored)
				{
					ReverseHooks(rebar, orient: true, ends: false);
				}
				// Rows 0 and 1 of the template matrix give BasisX and BasisY, and BasisZ is their
				// cross product. Column 3 is the origin in database units, divided back to model
				// units. The X vector is a direction and is left unscaled.
				attribute = data.GetAttribute("RBCR_ATT_BAR_TEMPLATE_LCS");
				Array matrix = attribute.GetMatrix3dValue("RBCR_PAR_MATRIX") as Array;
				rebar.TransLoc_2D.BasisX = new double[3]
				{
					Convert.ToDouble(matrix.GetValue(0, 0)),
					Convert.ToDouble(matrix.GetValue(0, 1)),
					Convert.ToDouble(matrix.GetValue(0, 2))
				};
				rebar.TransLoc_2D.BasisY = new double[3]
				{
					Convert.ToDouble(matrix.GetValue(1, 0)),
					Convert.ToDouble(matrix.GetValue(1, 1)),
					Convert.ToDouble(matrix.GetValue(1, 2))
				};
				rebar.TransLoc_2D.BasisZ = REXGeometry.CrossProduct(rebar.TransLoc_2D.BasisX, rebar.TransLoc_2D.BasisY);
				rebar.TransLoc_2D.Origin = new double[3]
				{
					Convert.ToDouble(matrix.GetValue(0, 3)) / unitCoeff,
					Convert.ToDouble(matrix.GetValue(1, 3)) / unitCoeff,
					Convert.ToDouble(matrix.GetValue(2, 3)) / unitCoeff
				};
				Array origin = attribute.GetPoint3dValue("RBCR_PAR_ORIGIN") as Array;
				rebar.Origin = new REXxyz(Convert.ToDouble(origin.GetValue(0)) / unitCoeff, Convert.ToDouble(origin.GetValue(1)) / unitCoeff, Convert.ToDouble(origin.GetValue(2)) / unitCoeff);
				Array xVector = attribute.GetPoint3dValue("RBCR_PAR_X_VECTOR") as Array;
				rebar.Vector = new REXxyz(Convert.ToDouble(xVector.GetValue(0)), Convert.ToDouble(xVector.GetValue(1)), Convert.ToDouble(xVector.GetValue(2)));
				// Each template parameter is stored in Dimensions under its database name,
				// converted back to model units.
				int paramCount = data.GetAttributeNumber("RBCR_ATT_BAR_TEMPLATE_PARAM");
				for (short paramIndex = 0; paramIndex < paramCount; paramIndex = (short)(paramIndex + 1))
				{
					RbctAttribute paramAttribute = data.GetAttribute("RBCR_ATT_BAR_TEMPLATE_PARAM", paramIndex);
					string paramName = paramAttribute.GetStringValue("RBCR_PAR_NAME");
					double shapeValue = paramAttribute.GetDoubleValue("RBCR_PAR_SHAPEPARAM") / unitCoeff;
					rebar.Shape.Parameters.Dimensions.SetValue(paramName, shapeValue);
				}
				// ContourLoc is a copy of Contour2D transformed by the local template transform.
				// SetTransform3D_Loc then rebuilds the rebar's combined transform from the two
				// transforms.
				rebar.ContourLoc = new Contour_3D(rebar.Contour2D);
				rebar.ContourLoc.Transform(rebar.TransLoc_2D, false);
				editor.Close();
				rebar.SetTransform3D_Loc();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a new list. Each point is passed through the local or global transform chosen by
		/// toLocal, and the input list is left as is.
		/// </summary>
		private List<REXxyz> TransfomPoints(List<REXxyz> points, TransformDbl trans, bool toLocal)
		{
			List<REXxyz> result = new List<REXxyz>();
			foreach (REXxyz point in points)
			{
				if (toLocal)
				{
					result.Add(new REXxyz(REXGeometry.TransformSinglePt2Local(point.getDblArray(), trans)));
				}
				else
				{
					result.Add(new REXxyz(REXGeometry.TransformSinglePt2Global(point.getDblArray(), trans)));
				}
			}
			return result;
		}

		protected string GetExt()
		{
			return REXFamilyFactory.GetExt(_Settings.DatabaseAccess);
		}

		/// <summary>
		/// Hands the shared proxy to REXFamilyFactory.ReleaseComObject; the field is not cleared
		/// afterwards.
		/// </summary>
		public void Close()
		{
			REXFamilyFactory.ReleaseComObject(_ShapeDBAccess);
		}

		/// <summary>
		/// True only when hookLevel is set and the database is barlib7_aci or barlib7_sabs.
		/// </summary>
		private bool GetOriginal(bool hookLevel, string dbName)
		{
			if (!hookLevel)
			{
				return false;
			}
			if (dbName == "barlib7_aci" || dbName == "barlib7_sabs")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Hooks are written and checked during recognition only for the aci and sabs databases.
		/// </summary>
		private bool SetHooks(string dbName)
		{
			if (dbName == "barlib7_aci" || dbName == "barlib7_sabs")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Negating BasisX and BasisZ while keeping BasisY turns the frame 180° about Y, so
		/// handedness is kept and the contour is seen from the other side. Calling this twice
		/// restores the bar. Trans3D_2D must already be set, which the first recognition attempt
		/// ensures.
		/// </summary>
		private void ReverseBar(REXFamilyType_Rebar rb, REXxyz normal)
		{
			rb.Inversed = !rb.Inversed;
			rb.HookStart.Parameters.ReverseOrient();
			rb.HookEnd.Parameters.ReverseOrient();
			rb.Shape.Parameters.ReverseHookOrient();
			if (normal != null)
			{
				normal.x *= -1.0;
				normal.y *= -1.0;
				normal.z *= -1.0;
			}
			rb.Trans3D_2D.BasisX = REXGeometry.Multiply(rb.Trans3D_2D.BasisX, -1.0);
			rb.Trans3D_2D.BasisZ = REXGeometry.Multiply(rb.Trans3D_2D.BasisZ, -1.0);
		}

		/// <summary>
		/// With ends set, the start and end hooks are swapped and their angles re-synced into
		/// Shape, after reversing orientations if orient is also set. With only orient set, both
		/// orientations flip in place.
		/// </summary>
		private void ReverseHooks(REXFamilyType_Rebar rb, bool orient, bool ends)
		{
			if (ends)
			{
				if (orient)
				{
					rb.HookStart.Parameters.ReverseOrient();
					rb.HookEnd.Parameters.ReverseOrient();
					rb.Shape.Parameters.HookOrientStart = rb.HookStart.Parameters.HookOrient;
					rb.Shape.Parameters.HookOrientEnd = rb.HookEnd.Parameters.HookOrient;
				}
				REXFamilyType_RebarHook hookStart = rb.HookStart;
				rb.HookStart = rb.HookEnd;
				rb.HookEnd = hookStart;
				rb.Shape.Parameters.HookStart = rb.HookStart.Parameters.Angle;
				rb.Shape.Parameters.HookEnd = rb.HookEnd.Parameters.Angle;
			}
			else if (orient)
			{
				rb.HookStart.Parameters.ReverseOrient();
				rb.HookEnd.Parameters.ReverseOrient();
				rb.Shape.Parameters.HookOrientStart = rb.HookStart.Parameters.HookOrient;
				rb.Shape.Parameters.HookOrientEnd = rb.HookEnd.Parameters.HookOrient;
			}
		}

		/// <summary>
		/// Null means no filtering, so any recognised code is accepted. Otherwise the codes of
		/// REBAR_SHAPE templates whose db matches are returned, with barlib7_nf and barlib7_ns
		/// looked up as barlib7_iso. Templates with an empty code are skipped.
		/// </summary>
		private List<string> GetShapeCodeList(string dbNameIn, bool considerHooks, EHookAngles hook1, EHookAngles hook2)
		{
			if (!_Settings.CodeFilteredShapeAnalysis)
			{
				return null;
			}
			string dbName = dbNameIn;
			if (dbNameIn == "barlib7_nf" || dbNameIn == "barlib7_ns")
			{
				dbName = "barlib7_iso";
			}
			List<string> codes = new List<string>();
			CompositeLevel templates = _Settings.GetTemplates(ECategoryType.REBAR_SHAPE);
			if (templates != null)
			{
				foreach (CompositeLevel template in templates)
				{
					string code = template.GetAttributeString("code");
					string db = template.GetAttributeString("db");
					if (code != "" && db == dbName)
					{
						codes.Add(code);
					}
				}
			}
			return codes;
		}

		/// <summary>
		/// A null or empty code is always accepted; any other code needs a rebar-shape template for
		/// this code and database.
		/// </summary>
		private bool IsShapeSupported(string dbName, string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return true;
			}
			if (_Settings.GetTemplateRebarShape(code, dbName) == null)
			{
				return false;
			}
			return true;
		}
	}
}
