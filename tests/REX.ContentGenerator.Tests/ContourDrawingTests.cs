using System;
using System.Collections.Generic;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    public class ContourDrawingTests
    {
        private static void AssertPoint(double x, double y, REXxyz p)
        {
            Assert.Equal(x, p.x, 6);
            Assert.Equal(y, p.y, 6);
        }

        private static void AssertDimension(string label, double x1, double y1, double x2, double y2, double ox, double oy, ContourDimension dim)
        {
            Assert.Equal(label, dim.Label);
            AssertPoint(x1, y1, dim.Start);
            AssertPoint(x2, y2, dim.End);
            AssertPoint(ox, oy, dim.Offset);
        }

        [Fact]
        public void ShapeIsDrawnFromItsLetterDimensionsWithLabelledDimensionLines()
        {
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { A = 200, B = 300, C = 1000, D = 250, E = 150 };
            Contour_RebarShape shape = new Contour_RebarShape(dims, "barlib7_iso", "41");

            Assert.Single(shape.Contours);
            List<REXxyz> pts = shape.Contours[0].GetPointList(true);
            double[,] expected = { { 200, 300 }, { 0, 300 }, { 0, 0 }, { 1000, 0 }, { 1000, 250 }, { 850, 250 } };
            Assert.Equal(6, pts.Count);
            for (int i = 0; i < 6; i++)
            {
                AssertPoint(expected[i, 0], expected[i, 1], pts[i]);
            }
            // side true lies left of start->end, false right; the level is the number of steps out.
            Assert.Equal(5, shape.Dimensions.Count);
            AssertDimension("A", 0, 300, 200, 300, 0, 2, shape.Dimensions[0]);
            AssertDimension("B", 0, 0, 0, 300, -1, 0, shape.Dimensions[1]);
            AssertDimension("C", 0, 0, 1000, 0, 0, -1, shape.Dimensions[2]);
            AssertDimension("D", 1000, 0, 1000, 250, 1, 0, shape.Dimensions[3]);
            AssertDimension("E", 850, 250, 1000, 250, 0, 2, shape.Dimensions[4]);
        }

        [Fact]
        public void ArcToDrawsTheMinorArcWithItsCentreOnTheTurningSide()
        {
            // iso "12": a negative r with CCW bends left into the vertical leg; the radius mark
            // sits on the same arc. The LineTo after the arc is absolute.
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { A = 500, B = 400, R = 50 };
            Contour_RebarShape shape = new Contour_RebarShape(dims, "barlib7_iso", "12");
            List<ContourElem> elems = shape.Contours[0].ElemList;
            ContourArc arc = Assert.IsType<ContourArc>(elems[1]);
            AssertPoint(450, 0, arc.Start);
            AssertPoint(500, 50, arc.End);
            double m = 50 * Math.Sqrt(0.5);
            AssertPoint(450 + m, 50 - m, arc.Middle);
            AssertPoint(500, 400, ((ContourLine)elems[2]).End);
            ContourDimensionRadius mark = Assert.Single(shape.RadiusDimensions);
            Assert.Equal("R", mark.Label);
            Assert.Equal(50, mark.Radius, 6);
            AssertPoint(450, 50, mark.Centre);
            AssertPoint(450 + m, 50 - m, mark.Middle);

            // iso "67": r = 1 over a chord of 1, CW: the centre lies right of (0,0)->(1,0), below.
            shape = new Contour_RebarShape(dims, "barlib7_iso", "67");
            arc = Assert.IsType<ContourArc>(Assert.Single(shape.Contours[0].ElemList));
            AssertPoint(0.5, 1 - Math.Sqrt(0.75), arc.Middle);
            AssertPoint(0.5, -Math.Sqrt(0.75), shape.RadiusDimensions[0].Centre);

            // iso "33" in metres: the inner bend's chord comes out a rounding step longer than
            // its diameter, and the arc is still the half circle over it.
            dims = new REXRebarShapeDimensions() { A = 0.5, B = 0.3, C = 1 };
            shape = new Contour_RebarShape(dims, "barlib7_iso", "33");
            AssertPoint(1, 0.15, ((ContourArc)shape.Contours[1].ElemList[1]).Middle);
        }

        [Fact]
        public void RelativeLineToAddsToTheCurrentPoint()
        {
            // iso "25": the sloped legs are drawn as relative steps of run and rise.
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { A = 500, B = 600, C = 250, D = 300, E = 150 };
            Contour_RebarShape shape = new Contour_RebarShape(dims, "barlib7_iso", "25");
            List<REXxyz> pts = shape.Contours[0].GetPointList(true);
            Assert.Equal(4, pts.Count);
            AssertPoint(0, 300, pts[0]);
            AssertPoint(400, 0, pts[1]);
            AssertPoint(1000, 0, pts[2]);
            AssertPoint(1200, 150, pts[3]);
        }

        [Fact]
        public void HooksStartNewPathsAtTheLegEndsAndTurnByTheirAngle()
        {
            // aci "2": quarter-turn hooks of radius and tail B/10 at both ends, both turned up.
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { B = 1000 };
            Contour_RebarShape shape = new Contour_RebarShape(dims, "barlib7_aci", "2");
            Assert.Equal(3, shape.Contours.Count);
            List<REXxyz> end = shape.Contours[1].GetPointList(true);
            List<REXxyz> start = shape.Contours[2].GetPointList(true);
            Assert.Equal(12, end.Count);
            AssertPoint(1000, 0, end[0]);
            // Ten chords on the bend around (1000, 100): the fifth point is at 45 degrees.
            double m = 100 * Math.Sqrt(0.5);
            AssertPoint(1000 + m, 100 - m, end[5]);
            AssertPoint(1100, 100, end[10]);
            AssertPoint(1100, 200, end[11]);
            AssertPoint(0, 0, start[0]);
            AssertPoint(-100, 100, start[10]);
            AssertPoint(-100, 200, start[11]);
            AssertDimension("B", -100, 0, 1100, 0, 0, -2, Assert.Single(shape.Dimensions));

            // aci "1": half-turn hooks end above their leg end and run their tail back along the bar.
            shape = new Contour_RebarShape(dims, "barlib7_aci", "1");
            end = shape.Contours[1].GetPointList(true);
            start = shape.Contours[2].GetPointList(true);
            AssertPoint(1000, 200, end[10]);
            AssertPoint(900, 200, end[11]);
            AssertPoint(0, 200, start[10]);
            AssertPoint(100, 200, start[11]);
        }

        [Fact]
        public void EachDimensionLineIsAsLongAsTheLetterItIsLabelled()
        {
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { A = 1000, B = 200, C = 300, D = 150, E = 100 };
            foreach (Contour_RebarShape shape in new[] { new Contour_RebarShape(dims, "barlib7_bs", "33"), new Contour_RebarShape(dims, "barlib7_sabs", "49") })
            {
                Assert.NotEmpty(shape.Dimensions);
                foreach (ContourDimension dim in shape.Dimensions)
                {
                    Assert.Equal((double)dims.GetValue(dim.Label), dim.End.Subtract(dim.Start).GetLength(), 6);
                }
            }
        }

        [Fact]
        public void UnknownCodeOrCatalogueGivesAnEmptyPicture()
        {
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions() { A = 500, B = 400, C = 300 };
            foreach (Contour_RebarShape shape in new[] { new Contour_RebarShape(dims, "barlib7_iso", "98"), new Contour_RebarShape(dims, "barlib7_xx", "21") })
            {
                Assert.Empty(shape.Contours);
                Assert.Empty(shape.Dimensions);
                Assert.Empty(shape.RadiusDimensions);
            }
        }
    }
}
