/*
 * Tests that rebar contours and hooks are recognised as shapes from small catalogues written into
 * a fresh temporary folder. xUnit builds a new instance for each test, so the constructor points
 * the process-wide catalogue directory at that test's own folder before any recognition call, and
 * Dispose restores the saved directory and deletes the folder. Each test builds a contour with
 * hooks, asks the converter for a rebar or a catalogue listing, and checks the matched code,
 * dimensions in metres, hook angles and sides, and the mirrored flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using REX.Common.DbShape.InvokeProxy;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// Shape recognition and the rules it rests on, against small shape catalogues the tests write.
    /// The catalogue folder is process-wide, so every test that reads catalogues is in the
    /// collection "Catalogues", whose classes run one after the other.
    /// </summary>
    [Collection("Catalogues")]
    public class RebarRecognitionTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per instance keeps one test's catalogue files apart from
        /// another's.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the directory
        /// before it is replaced, for Dispose to put back.
        /// </summary>
        private readonly string _SavedDirectory = ROBarShapeDbAccess.CatalogueDirectory;
        private readonly REXFamilyConverter _Converter = new REXFamilyConverter();
        private readonly REXFamilyType_RebarBarType _Bar = new REXFamilyType_RebarBarType();

        public RebarRecognitionTests()
        {
            Directory.CreateDirectory(_Dir);
            // Recognition and listing find catalogues by name, such as "barlib7_iso", in this
            // directory.
            ROBarShapeDbAccess.CatalogueDirectory = _Dir;
            // The catalogue is in millimetres, so the 500 and 300 mm legs of "11" come back as 0.5
            // and 0.3; "00" is a single straight 1000 mm leg.
            File.WriteAllText(Path.Combine(_Dir, "barlib7_iso.db"), "<catalogue units='mm'>"
                + "<shape code='00'><leg letter='A' value='1000'/></shape>"
                + "<shape code='11'><leg letter='A' value='500'/><leg letter='B' value='300' turn='90'/></shape></catalogue>");
            // "T5" and "8" have one leg each and differ in length (1000 against 1200 mm) and in
            // their hooks: T5 has 180 and 90 degrees both on the left, and 8 has 90 degrees left
            // and right.
            File.WriteAllText(Path.Combine(_Dir, "barlib7_aci.db"), "<catalogue units='mm'>"
                + "<shape code='T5'><leg letter='B' value='1000'/><hook at='start' angle='180' side='left'/><hook at='end' angle='90' side='left'/></shape>"
                + "<shape code='8'><leg letter='B' value='1200'/><hook at='start' angle='90' side='left'/><hook at='end' angle='90' side='right'/></shape></catalogue>");
            // Bar and bend diameters are in metres: 12 mm and 48 mm.
            _Bar.Parameters.BarDiameter = 0.012;
            _Bar.Parameters.StandardBendDiameter = 0.048;
        }

        public void Dispose()
        {
            // The converter is closed first, while the catalogue folder still exists.
            _Converter.Close();
            ROBarShapeDbAccess.CatalogueDirectory = _SavedDirectory;
            // The recursive delete also removes the catalogue files written above.
            Directory.Delete(_Dir, true);
        }

        /// <summary>
        /// Gets the hook family for the angle with both flags false, then sets its side.
        /// </summary>
        private REXFamilyType_RebarHook Hook(EHookAngles angle, EHookOrient orient)
        {
            REXFamilyType_RebarHook hook = _Converter.GetFamilyRebarHook(angle, false, false);
            hook.Parameters.HookOrient = orient;
            return hook;
        }

        /// <summary>
        /// Compares the first three coordinates to nine decimal places.
        /// </summary>
        private static void AssertPoint(double[] expected, double[] actual)
        {
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(expected[i], actual[i], 9);
            }
        }

        [Fact]
        public void RecognisesTheCatalogueShapeOfA3DContour()
        {
            // Legs of 0.5 along y and then 0.3 along z, starting at (1, 2, 3), so the bend lies in
            // the plane x = 1 and not in the xy-plane.
            List<REXxyz> contour = new List<REXxyz>() { new REXxyz(1, 2, 3), new REXxyz(1, 2.5, 3), new REXxyz(1, 2.5, 3.3) };
            REXFamilyType_RebarHook none = Hook(EHookAngles.none, EHookOrient.left);
            REXFamilyType_Rebar rebar = _Converter.GetRebar(contour, _Bar, false, none, none, "barlib7_iso");

            Assert.Equal("11", rebar.Shape.Parameters.Code);
            Assert.Equal(0.5, rebar.Shape.Parameters.Dimensions.A, 9);
            Assert.Equal(0.3, rebar.Shape.Parameters.Dimensions.B, 9);
            // The local contour is the shape in its own frame, and the 3D-to-local frame maps it
            // back onto the contour.
            List<REXxyz> local = rebar.GetContourLoc();
            // In the local frame the first leg runs along x and the second along y, so the end
            // point is (0.5, 0.3, 0).
            AssertPoint(new double[] { 0.5, 0.3, 0 }, local[2].getDblArray());
            AssertPoint(contour[2].getDblArray(), REXGeometry.TransformSinglePt2Global(local[2].getDblArray(), rebar.Trans3D_Loc));

            // The same bar written from its other end, seen from the same side, is the same shape.
            contour.Reverse();
            // The vector (1, 0, 0) is the normal of the plane x = 1 that holds the contour; after
            // the reversal the legs read 0.3 then 0.5, yet A still comes out as 0.5.
            REXFamilyType_Rebar reversed = _Converter.GetRebar(contour, new REXxyz(1, 0, 0), _Bar, false, none, none, "barlib7_iso");
            Assert.Equal("11", reversed.Shape.Parameters.Code);
            Assert.Equal(0.5, reversed.Shape.Parameters.Dimensions.A, 9);
        }

        [Fact]
        public void HooksSwapAndTurnOnlyOnAMatchFromTheOtherEnd()
        {
            List<REXxyz> bar = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(1, 0, 0) };
            // Start 90 and end 180 match no shape as given, but read from the other end they match
            // T5, so the angles swap and both sides become T5's left.
            REXFamilyType_Rebar rebar = _Converter.GetRebar(bar, _Bar, false, Hook(EHookAngles.angle90, EHookOrient.right), Hook(EHookAngles.angle180, EHookOrient.right), "barlib7_aci");

            Assert.Equal("T5", rebar.Shape.Parameters.Code);
            Assert.Equal(EHookAngles.angle180, rebar.HookStart.Parameters.Angle);
            Assert.Equal(EHookAngles.angle90, rebar.HookEnd.Parameters.Angle);
            Assert.Equal(EHookAngles.angle180, rebar.Shape.Parameters.HookStart);
            Assert.Equal(EHookOrient.left, rebar.HookStart.Parameters.HookOrient);
            Assert.Equal(EHookOrient.left, rebar.HookEnd.Parameters.HookOrient);

            // Matched as given, hooks turned to different sides keep their sides.
            bar[1] = new REXxyz(1.2, 0, 0);
            // The 1.2 m bar with 90 degree hooks, left then right, fits shape 8 directly.
            REXFamilyType_Rebar asGiven = _Converter.GetRebar(bar, _Bar, false, Hook(EHookAngles.angle90, EHookOrient.left), Hook(EHookAngles.angle90, EHookOrient.right), "barlib7_aci");
            Assert.Equal("8", asGiven.Shape.Parameters.Code);
            Assert.False(asGiven.Mirrored);
            Assert.Equal(EHookOrient.left, asGiven.HookStart.Parameters.HookOrient);
            Assert.Equal(EHookOrient.right, asGiven.HookEnd.Parameters.HookOrient);
        }

        [Fact]
        public void AMirroredMatchTurnsTheHooksToTheShapesSides()
        {
            List<REXxyz> bar = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(1.2, 0, 0) };
            // Right then left is the reverse of shape 8's left then right, so the match is
            // mirrored while the shape keeps the catalogue's sides.
            REXFamilyType_Rebar rebar = _Converter.GetRebar(bar, _Bar, false, Hook(EHookAngles.angle90, EHookOrient.right), Hook(EHookAngles.angle90, EHookOrient.left), "barlib7_aci");

            Assert.Equal("8", rebar.Shape.Parameters.Code);
            Assert.True(rebar.Mirrored);
            Assert.Equal(EHookOrient.left, rebar.Shape.Parameters.HookOrientStart);
            Assert.Equal(EHookOrient.right, rebar.Shape.Parameters.HookOrientEnd);
        }

        [Fact]
        public void AForcedShapeNeedsATemplateAndMustFit()
        {
            // A 0.5 leg along x and then 0.3 along y fits "11".
            List<REXxyz> contour = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(0.5, 0, 0), new REXxyz(0.5, 0.3, 0) };
            REXFamilyType_RebarHook none = Hook(EHookAngles.none, EHookOrient.left);
            Assert.Equal("11", _Converter.GetRebar(contour, _Bar, false, none, none, "barlib7_iso", "11").Shape.Parameters.Code);
            // Forcing the single straight leg "00" onto the bent contour finds no fit and leaves
            // the code empty.
            Assert.Equal("", _Converter.GetRebar(contour, _Bar, false, none, none, "barlib7_iso", "00").Shape.Parameters.Code);
            // "99" has no template in the settings, so it is not even tried.
            Assert.Equal("", _Converter.GetRebar(contour, _Bar, false, none, none, "barlib7_iso", "99").Shape.Parameters.Code);
        }

        [Fact]
        public void ListsACatalogueAsStirrupAndOpenShapesWithDefaultLetters()
        {
            // The two catalogue shapes give four entries, each shape listed both as a stirrup and
            // as an open shape.
            List<REXFamilyType> shapes = _Converter.GetFamilies(_Dir, "barlib7_iso", ECategoryType.REBAR_SHAPE);
            Assert.Equal(4, shapes.Count);
            REXFamilyType_RebarShape stirrup = (REXFamilyType_RebarShape)shapes[2];
            Assert.Equal("11", stirrup.Parameters.Code);
            Assert.True(stirrup.Parameters.Stirrup);
            // B is the 300 mm leg of "11", read back in metres.
            Assert.Equal(0.3, stirrup.Parameters.Dimensions.B, 9);
            Assert.Equal(EHookAngles.none, stirrup.Parameters.HookStart);
        }
    }
}
