/*
 * Checks the geometry behind bar placement. It covers which points a contour lists when an arc
 * follows a line, and that a copied contour can be moved into a local frame and back without
 * moving the original. It also checks that a rebar's 3D-to-local frame equals its 3D-to-2D frame
 * composed with the inverse of its local-to-2D frame, and that a singular local frame leaves the
 * stored result untouched.
 */
using System.Collections.Generic;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void ContourPointListsJoinElementsAndKeepArcMiddles()
        {
            Contour_3D contour = new Contour_3D(new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(1, 0, 0) });
            contour.ElemList.Add(new ContourArc2(new REXxyz(1, 0, 0), new REXxyz(1, 2, 0), new REXxyz(2, 1, 0)));
            REXFamilyType_Rebar rebar = new REXFamilyType_Rebar() { Contour3D = contour };

            // The arc starts at the line's end point, so that point is listed once. The list then
            // holds (2,1,0) and (1,2,0), giving 4 points.
            List<REXxyz> pts = rebar.GetContour3D();
            Assert.Equal(4, pts.Count);
            Assert.Equal(new double[] { 2, 1, 0 }, pts[2].getDblArray());
            Assert.Equal(new double[] { 1, 2, 0 }, pts[3].getDblArray());
            // With false the contour lists one point fewer than with the arc's middle, 3.
            Assert.Equal(3, contour.GetPointList(false).Count);
        }

        [Fact]
        public void CopiedContourTransformsWithoutTouchingThePattern()
        {
            Contour_3D contour = new Contour_3D(new List<REXxyz>() { new REXxyz(1, 1, 0), new REXxyz(1, 3, 0) });
            TransformDbl frame = new TransformDbl()
            {
                Origin = new double[] { 1, 1, 0 },
                BasisX = new double[] { 0, 1, 0 },
                BasisY = new double[] { -1, 0, 0 },
            };
            // The copy constructor lets Transform change only local, so the pattern still reads
            // (1,3,0).
            Contour_3D local = new Contour_3D(contour);
            // With true the point goes into the frame: (1,3,0) minus origin (1,1,0) is (0,2,0),
            // whose dot products with BasisX (0,1,0) and BasisY (-1,0,0) give (2,0,0).
            local.Transform(frame, true);
            Assert.Equal(new double[] { 2, 0, 0 }, local.GetPointList(true)[1].getDblArray());
            Assert.Equal(new double[] { 1, 3, 0 }, contour.GetPointList(true)[1].getDblArray());
            // False maps back out of the frame: 2 along BasisX (0,1,0) plus origin (1,1,0)
            // restores (1,3,0).
            local.Transform(frame, false);
            Assert.Equal(new double[] { 1, 3, 0 }, local.GetPointList(true)[1].getDblArray());
        }

        [Fact]
        public void Transform3DToLocalComposesThe3DTo2DFrameWithTheInverseLocalFrame()
        {
            REXFamilyType_Rebar rebar = new REXFamilyType_Rebar();
            rebar.Trans3D_2D = new TransformDbl() { Origin = new double[] { 10, 0, 0 } };
            rebar.TransLoc_2D = new TransformDbl()
            {
                Origin = new double[] { 0, 5, 0 },
                BasisX = new double[] { 0, 1, 0 },
                BasisY = new double[] { -1, 0, 0 },
            };
            rebar.SetTransform3D_Loc();
            // A local point maps to the 2D point whose local image it is, then into 3D.
            double[] p2D = REXGeometry.TransformSinglePt2Local(new double[] { 1, 2, 0 }, rebar.TransLoc_2D);
            double[] expected = REXGeometry.TransformSinglePt2Global(p2D, rebar.Trans3D_2D);
            double[] actual = REXGeometry.TransformSinglePt2Global(new double[] { 1, 2, 0 }, rebar.Trans3D_Loc);
            for (int i = 0; i < 3; i++)
            {
                // Nine decimals, since the composed frame carries rounding from the inversion.
                Assert.Equal(expected[i], actual[i], 9);
            }

            // A singular local frame has no inverse, so the previous 3D-to-local frame stays.
            TransformDbl before = rebar.Trans3D_Loc;
            // A zero X basis makes the local frame singular.
            rebar.TransLoc_2D = new TransformDbl() { BasisX = new double[3] };
            rebar.SetTransform3D_Loc();
            // Same proves that the property still holds the very object it held before, not merely
            // an equal one.
            Assert.Same(before, rebar.Trans3D_Loc);
        }
    }
}
