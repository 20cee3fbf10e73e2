/*
 * Checks the rules the host side rests on through RVTFamilyConverter on a new document per test.
 * Hook types, bar types, shapes and sections made for library families are found again for the
 * same family and read back with their values. Bars built from curves or from shape codes read
 * back the contour they were given, with their hooks. BarType and AssertPoint are internal static
 * because HostJobTests uses them too. The constructor creates the document and converters for each
 * test, and Dispose closes both converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// The rules the host side rests on, through RVTFamilyConverter on a stand-in document:
    /// elements made for library families are found again and read back, and bars keep their
    /// geometry and hooks. They read the sample catalogues and share the temporary copies of shape
    /// families, hence the collection.
    /// </summary>
    [Collection("Catalogues")]
    public class HostRuleTests : IDisposable
    {
        private readonly Document _Doc = new Document();
        private readonly REXFamilyConverter _Library = new REXFamilyConverter();
        private readonly RVTFamilyConverter _Converter;

        public HostRuleTests()
        {
            _Converter = new RVTFamilyConverter(_Doc, true);
        }

        public void Dispose()
        {
            _Converter.Close();
            _Library.Close();
        }

        /// <summary>
        /// The EC2 bar of steel B500B and size 12, taken from the library's bar-type database
        /// directory; its diameter 0.012 m and bend diameter 0.048 m are checked on readback.
        /// </summary>
        internal static REXFamilyType_RebarBarType BarType(REXFamilyConverter library)
        {
            return library.GetFamilyRebarType("B500B", "12", "EC2", library.GetDatabaseDirectory(ECategoryType.REBAR_BARTYPE));
        }

        internal static void AssertPoint(REXxyz expected, REXxyz actual)
        {
            // Nine decimals per coordinate absorb the rounding left by converting to feet and
            // back.
            Assert.Equal(expected.x, actual.x, 9);
            Assert.Equal(expected.y, actual.y, 9);
            Assert.Equal(expected.z, actual.z, 9);
        }

        [Fact]
        public void AHookTypeIsFoundAgainForTheSameHookAndNotForAnotherAngle()
        {
            REXFamilyType_RebarHook hook = _Library.GetFamilyRebarHook(EHookAngles.angle135, true, false);
            Element made = _Converter.GetElement(hook, ECategoryType.REBAR_HOOK);

            // The same hook family finds its element again; the 90-degree hook of the same kind
            // needs a different one.
            Assert.Same(made, _Converter.GetElement(hook, ECategoryType.REBAR_HOOK));
            Assert.NotSame(made, _Converter.GetElement(_Library.GetFamilyRebarHook(EHookAngles.angle90, true, false), ECategoryType.REBAR_HOOK));
            REXRebarHookDescription read = (REXRebarHookDescription)_Converter.GetFamily(made, ECategoryType.REBAR_HOOK).Description;
            Assert.Equal(EHookAngles.angle135, read.Angle);
            // The true passed as the second argument to GetFamilyRebarHook comes back as Stirrup.
            Assert.True(read.Stirrup);
        }

        [Fact]
        public void ABarTypeReadsBackItsDiametersInBaseUnits()
        {
            Element made = _Converter.GetElement(BarType(_Library), ECategoryType.REBAR_BARTYPE);

            // The host stores the diameter in feet, 0.012 / 0.3048 ≈ 0.03937; reading the family
            // back converts it to metres.
            Assert.Equal(0.012 / 0.3048, made.get_Parameter(BuiltInParameter.REBAR_BAR_DIAMETER).AsDouble(), 9);
            REXRebarBarTypeDescription read = (REXRebarBarTypeDescription)_Converter.GetFamily(made, ECategoryType.REBAR_BARTYPE).Description;
            Assert.Equal(0.012, read.BarDiameter, 9);
            Assert.Equal(0.048, read.StandardBendDiameter, 9);
            // Its material is made for the steel, and hook types for every angle and kind.
            Assert.Equal("B500B_Rebar", _Doc.GetElement(made.get_Parameter(BuiltInParameter.REBAR_MATERIAL_PARAM).AsElementId()).Name);
            // The count covers the whole document, so it holds only because no hook type existed
            // before the bar type was made.
            Assert.Equal(12, new FilteredElementCollector(_Doc).OfClass(typeof(RebarHookType)).Count());
        }

        [Fact]
        public void ARebarShapeReadsBackItsHooksAndLetters()
        {
            // Hooks then belong to the shape, so the 90-degree left start hook set on the family
            // must come back from the shape element.
            ReinforcementSettings.GetReinforcementSettings(_Doc).RebarShapeDefinesHooks = true;
            REXFamilyType_RebarShape shape = _Library.GetFamilyRebarShape("11", false, "barlib7_iso");
            shape.Parameters.HookStart = EHookAngles.angle90;
            shape.Parameters.HookOrientStart = EHookOrient.left;
            Element made = _Converter.GetElement(shape, ECategoryType.REBAR_SHAPE);

            REXRebarShapeDescription read = (REXRebarShapeDescription)_Converter.GetFamily(made, ECategoryType.REBAR_SHAPE).Description;
            Assert.Equal("11", read.Code);
            Assert.Equal(EHookAngles.angle90, read.HookStart);
            Assert.Equal(EHookOrient.left, read.HookOrientStart);
            Assert.Equal(EHookAngles.none, read.HookEnd);
            // No dimensions are set here, so A and B come back as the 0.5 and 0.3 the library
            // family was created with.
            Assert.Equal(0.5, read.Dimensions.A, 9);
            Assert.Equal(0.3, read.Dimensions.B, 9);
            Assert.Same(made, _Converter.GetElement(shape, ECategoryType.REBAR_SHAPE));
        }

        [Fact]
        public void ABarFromCurvesReadsBackTheSameContourWithItsHooks()
        {
            // The arc lies on the circle of radius 0.5 about (1, 0.5, 1). It runs a quarter turn
            // from (1,0,1) to (1.5,0.5,1), with its middle at 45 degrees, (1.3536, 0.1464, 1).
            double s = Math.Sqrt(0.5);
            Contour_3D contour = new Contour_3D();
            contour.StartContour(new REXxyz(0, 0, 1));
            contour.LineTo(new REXxyz(1, 0, 1));
            contour.ArcTo(new REXxyz(1.5, 0.5, 1), new REXxyz(1 + 0.5 * s, 0.5 - 0.5 * s, 1));
            REXFamilyType_Rebar rebar = _Library.GetRebar(contour, BarType(_Library), false, _Library.GetFamilyRebarHook(EHookAngles.angle90, false, false), _Library.GetFamilyRebarHook(EHookAngles.none, false, false), "barlib7_iso");
            // A line followed by an arc matches no catalogue code, so the shape's code is empty
            // and the bar is placed from its curves.
            Assert.Equal("", rebar.Shape.Parameters.Code);

            Rebar made = _Converter.CreateRebar(rebar, null);
            REXxyz normal, distribution;
            double spacing;
            int count;
            Contour_3D read = _Converter.GetRebarContour(made, out normal, out spacing, out count, out distribution);

            ContourLine line = (ContourLine)read.ElemList[0];
            AssertPoint(new REXxyz(0, 0, 1), line.Start);
            AssertPoint(new REXxyz(1, 0, 1), line.End);
            ContourArc arc = (ContourArc)read.ElemList[1];
            Assert.Equal(EContElemType.arc, arc.ElemType);
            AssertPoint(new REXxyz(1.5, 0.5, 1), arc.End);
            AssertPoint(new REXxyz(1 + 0.5 * s, 0.5 - 0.5 * s, 1), arc.Middle);
            // The bar lies in the plane z = 1, and a single bar has a count of 1 and no
            // distribution direction.
            Assert.Equal(1, Math.Abs(normal.z), 9);
            Assert.Equal(1, count);
            Assert.Null(distribution);
            // Only one end was given a hook, so one of the two parameters read here holds a hook
            // type id and the other an id below zero.
            Assert.True(made.get_Parameter((BuiltInParameter)(-1017006)).AsElementId().Value > 0);
            Assert.True(made.get_Parameter((BuiltInParameter)(-1017008)).AsElementId().Value < 0);
        }

        [Fact]
        public void AShapeDrivenBarGetsTheHookTypesAtTheEndsThatHaveHooks()
        {
            // A straight 1.2 m bar along x with both ends hooked is recognised in the aci
            // catalogue as code 2.
            List<REXxyz> contour = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(1.2, 0, 0) };
            REXFamilyType_RebarHook hook = _Library.GetFamilyRebarHook(EHookAngles.angle90, false, false);
            hook.Parameters.HookOrient = EHookOrient.right;
            REXFamilyType_Rebar rebar = _Library.GetRebar(contour, new REXxyz(0, 0, 1), BarType(_Library), false, hook, hook, "barlib7_aci");
            Assert.Equal("2", rebar.Shape.Parameters.Code);

            Rebar made = _Converter.CreateRebar(rebar, null);
            foreach (int end in new int[] { -1017006, -1017008 })
            {
                Element hookType = _Doc.GetElement(made.get_Parameter((BuiltInParameter)end).AsElementId());
                // Each end's hook type stores its angle in radians: 90 degrees is π/2.
                Assert.Equal(Math.PI / 2, hookType.get_Parameter(BuiltInParameter.REBAR_HOOK_ANGLE).AsDouble(), 9);
            }
        }

        /// <summary>
        /// The legs of the bar's local contour run as Contour_RebarShape draws its code.
        /// </summary>
        private static void AssertLegsRunAsDrawn(REXFamilyType_Rebar rebar)
        {
            List<REXxyz> local = rebar.GetContourLoc();
            // The expected legs are drawn from the bar's own dimensions, catalogue and code.
            List<REXxyz> drawn = new Contour_RebarShape(rebar.Shape.Parameters.Dimensions, rebar.Shape.Parameters.DBName, rebar.Shape.Parameters.Code).Contours[0].GetPointList(true);
            Assert.Equal(drawn.Count, local.Count);
            for (int i = 1; i < local.Count; i++)
            {
                // Only leg directions are compared, as unit vectors, so the test fails if a leg is
                // mirrored or swapped but not if its length differs.
                AssertPoint((drawn[i] - drawn[i - 1]).GetUnitVector(), (local[i] - local[i - 1]).GetUnitVector());
            }
        }

        [Fact]
        public void AShapeDrivenBarWithOtherLettersThanItsShapeFamilyReadsBackWhereItWasPlaced()
        {
            REXFamilyType_RebarHook none = _Library.GetFamilyRebarHook(EHookAngles.none, false, false);
            // A U-bar whose last leg is the longer, and iso 51 (D, A, B, A, B, C) in a vertical
            // plane with B other than its shape family's.
            List<List<REXxyz>> bars = new List<List<REXxyz>>()
            {
                new List<REXxyz>() { new REXxyz(5, 0, 0.8), new REXxyz(5, 0, 0), new REXxyz(6.2, 0, 0), new REXxyz(6.2, 0, 1.1) },
                new List<REXxyz>() { new REXxyz(0.3, -0.4, 0.05), new REXxyz(0.396, -0.328, 0.05), new REXxyz(0.396, -0.328, 0.55), new REXxyz(0.116, -0.538, 0.55),
                    new REXxyz(0.116, -0.538, 0.05), new REXxyz(0.396, -0.328, 0.05), new REXxyz(0.396, -0.328, 0.2) },
            };
            REXxyz normal, distribution;
            double spacing;
            int count;
            // The U-bar's legs are 0.8, 1.2 and 1.1 m.
            foreach (List<REXxyz> bar in bars)
            {
                REXFamilyType_Rebar rebar = _Library.GetRebar(bar, BarType(_Library), false, none, none, "barlib7_iso");
                AssertLegsRunAsDrawn(rebar);
                // Every placed point must come back to 9 decimals, so a shape placed with its
                // letters in another order or mirrored fails here.
                List<REXxyz> read = _Converter.GetRebarContour(_Converter.CreateRebar(rebar, null), out normal, out spacing, out count, out distribution).GetPointList(true);
                Assert.Equal(bar.Count, read.Count);
                for (int i = 0; i < bar.Count; i++)
                {
                    AssertPoint(bar[i], read[i]);
                }
            }

            // A round bar keeps its centre, up to the placement's own 0.003959 m and half a bar
            // diameter, whatever its radius (here 0.256 m).
            Rebar round = _Converter.CreateRebar(_Library.GetRoundRebar(new REXxyz(1, -2, 0.7), new REXxyz(0, 0, 1), 0.5, 0.2, BarType(_Library), false, none, none), null);
            ContourArc half = (ContourArc)_Converter.GetRebarContour(round, out normal, out spacing, out count, out distribution).ElemList[0];
            // The midpoint of the first half arc's ends is the circle's centre, expected at
            // (1.009959, -1.994, 0.7).
            AssertPoint(new REXxyz(1 + 0.003959 + 0.006, -2 + 0.006, 0.7), new REXxyz(REXGeometry.Multiply((half.Start + half.End).getDblArray(), 0.5)));
        }

        [Fact]
        public void ASectionTypeIsReadAsADatabaseSectionOrElseAsAParametricOne()
        {
            REXFamilyType_DBSection profile = _Library.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE200");
            Element db = _Converter.GetElement(profile, ECategoryType.SECTION_DB);
            Element param = _Converter.GetElement(_Library.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.STEEL, ECategoryType.SECTION_PARAM, ""), ECategoryType.SECTION_PARAM);

            Assert.Equal("IPE200", db.Name);
            // The default parametric section, asked for with an empty name, is made as 300 x 500.
            Assert.Equal("300 x 500", param.Name);
            // Each element reads as null when asked for as the other kind of section, yet its
            // certified category still tells which kind it is.
            Assert.Null(_Converter.GetFamily(param, ECategoryType.SECTION_DB));
            Assert.Null(_Converter.GetFamily(db, ECategoryType.SECTION_PARAM));
            Assert.Equal(ECategoryType.SECTION_DB, _Converter.GetCertifiedCategoryOfElement(db));
            Assert.Equal(ECategoryType.SECTION_PARAM, _Converter.GetCertifiedCategoryOfElement(param));
            Assert.Same(db, _Converter.GetElement(profile, ECategoryType.SECTION_DB));
        }
    }
}
