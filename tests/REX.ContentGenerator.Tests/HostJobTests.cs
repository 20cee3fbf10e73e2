/*
 * Runs each host-side job of RVTFamilyConverter on a new document per test. The jobs are finding
 * or making elements for library families, reading them back as families, placing bars and reading
 * their layout, unit conversion, material characteristics, custom categories, user maps, and the
 * certification Close stores. Library families come from a REXFamilyConverter. The constructor
 * creates a temporary directory, the document and the converters for each test, and Dispose closes
 * both converters and deletes the directory. Sharing the Catalogues collection with HostRuleTests
 * keeps xUnit from running the two classes in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Map;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// One test per host-side job, through RVTFamilyConverter on a stand-in document as a caller
    /// uses it, with library families from REXFamilyConverter (the collection as HostRuleTests').
    /// </summary>
    [Collection("Catalogues")]
    public class HostJobTests : IDisposable
    {
        /// <summary>
        /// A unique directory per test instance keeps the files written by the custom-category and
        /// user-map tests apart; Dispose removes it with its contents.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Document _Doc = new Document();
        private readonly REXFamilyConverter _Library = new REXFamilyConverter();
        /// <summary>
        /// Not readonly because CloseStoresTheCertificationForTheNextConverter replaces it with a
        /// second converter on the same document; Dispose then closes that one.
        /// </summary>
        private RVTFamilyConverter _Converter;

        public HostJobTests()
        {
            Directory.CreateDirectory(_Dir);
            _Converter = new RVTFamilyConverter(_Doc, true);
        }

        public void Dispose()
        {
            _Converter.Close();
            _Library.Close();
            Directory.Delete(_Dir, true);
        }

        private REXFamilyType_Material Steel()
        {
            // The library family is named Steel 355, and the tests expect the element made for it
            // to be named S355.
            return _Library.GetFamilyMaterial("Steel 355");
        }

        private REXFamilyType_DBSection Profile()
        {
            return _Library.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE200");
        }

        /// <summary>
        /// The recognised L-shaped bar of the iso catalogue (code 11) in a vertical plane.
        /// </summary>
        private REXFamilyType_Rebar LBar(List<REXxyz> contour)
        {
            // Both ends take the no-hook family, so the contour alone decides the shape.
            REXFamilyType_RebarHook none = _Library.GetFamilyRebarHook(EHookAngles.none, false, false);
            return _Library.GetRebar(contour, HostRuleTests.BarType(_Library), false, none, none, "barlib7_iso");
        }

        private static List<REXxyz> LContour()
        {
            // Legs of 0.8 m along x and 0.4 m along z, both at y = 2, so the bar lies in a
            // vertical plane with its normal along y.
            return new List<REXxyz>() { new REXxyz(1, 2, 0), new REXxyz(1.8, 2, 0), new REXxyz(1.8, 2, 0.4) };
        }

        [Fact]
        public void BuildsOnACommandsDocumentReadsItsElementsAndTellsOfNewOnes()
        {
            // S355 already exists in the document, so the steel family finds it and raises no
            // event. The section has to be made, and is reported once, by its UniqueId.
            Material.Create(_Doc, "S355");
            RVTFamilyConverter converter = new RVTFamilyConverter(new ExternalCommandData(new UIApplication(new UIDocument(_Doc))), true);
            List<string> generated = new List<string>();
            // The handler receives the UniqueId of each element the converter creates.
            converter.EventElementGenerated += id => generated.Add(id);

            Assert.Equal("S355", converter.GetElement(Steel(), ECategoryType.MATERIAL).Name);
            Assert.Empty(generated);
            Element section = converter.GetElement(Profile(), ECategoryType.SECTION_DB);
            Assert.Equal(new List<string>() { section.UniqueId }, generated);
        }

        [Fact]
        public void ReadsElementsBackAsTheirLibraryFamilies()
        {
            REXFamilyType_Material steel = Steel();
            // GetFamily without a category works out the kind itself; the element made for a
            // library family reads back as certified.
            REXFamilyType_Material material = (REXFamilyType_Material)_Converter.GetFamily(_Converter.GetElement(steel, ECategoryType.MATERIAL));
            Assert.True(material.Certified);
            Assert.Equal("S355", material.Parameters.NAME);
            // E is compared to 3 decimals, since it passes through host units and back.
            Assert.Equal(steel.Parameters.Characteristics.E, material.Parameters.Characteristics.E, 3);

            // The library's IPE200 reads back with the description name IPE 200, and DIM1 as
            // 28.5e-4 to 9 decimals.
            REXFamilyType_DBSection profile = (REXFamilyType_DBSection)_Converter.GetFamily(_Converter.GetElement(Profile(), ECategoryType.SECTION_DB), ECategoryType.SECTION_DB);
            Assert.Equal("IPE 200", profile.Parameters.Description.NAME);
            Assert.Equal(28.5e-4, profile.Parameters.Description.DIM1, 9);

            Element shape = _Converter.GetElement(_Library.GetFamilyRebarShape("21", false, "barlib7_iso"), ECategoryType.REBAR_SHAPE);
            Assert.Equal("21", ((REXFamilyType_RebarShape)_Converter.GetFamily(shape)).Parameters.Code);
            // A material created directly in the document, not through the converter, has no
            // certified category and gives UNKNOWN.
            Assert.Equal(ECategoryType.REBAR_SHAPE, _Converter.GetCertifiedCategoryOfElement(shape));
            Assert.Equal(ECategoryType.UNKNOWN, _Converter.GetCertifiedCategoryOfElement(_Doc.GetElement(Material.Create(_Doc, "Other"))));
        }

        [Fact]
        public void FindsOrMakesTheElementOfALibraryFamily()
        {
            REXFamilyType_RebarBarType bar = HostRuleTests.BarType(_Library);
            // Six kinds in one list: material, database section, bar type, shape, hook and
            // parametric section.
            List<REXFamilyType> families = new List<REXFamilyType>() { Steel(), Profile(), bar, _Library.GetFamilyRebarShape("11", false, "barlib7_iso"),
                _Library.GetFamilyRebarHook(EHookAngles.angle180, false, true), _Library.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.STEEL, ECategoryType.SECTION_PARAM, "") };
            List<Element> made = families.ConvertAll(fam => _Converter.GetElement(fam));

            Assert.DoesNotContain(null, made);
            for (int i = 0; i < families.Count; i++)
            {
                // Asking again, now with the family's own CategoryType, must return the element
                // made the first time and not create another.
                Assert.Same(made[i], _Converter.GetElement(families[i], families[i].CategoryType));
            }
            // GetElements returns exactly the bar type's element for a one-item list.
            Assert.Equal(new List<Element>() { made[2] }, _Converter.GetElements(new List<REXFamilyType>() { bar }, ECategoryType.REBAR_BARTYPE));
            // The bar type's element takes its name from size then steel, here 12 and B500B.
            Assert.Equal("12-B500B", made[2].Name);
            // Without CreateNewElement a family with no element gets none.
            _Converter.Settings.CreateNewElement = false;
            // C30 concrete has no element in this document yet, so the lookup returns null.
            Assert.Null(_Converter.GetElement(_Library.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.CONCRETE, ECategoryType.MATERIAL, "C30")));
        }

        [Fact]
        public void PlacesShapeDrivenRoundSpiralAndFreeBars()
        {
            // The L contour is recognised as iso code 11, so the bar uses the shape Standard - 11.
            // Its letters hold the leg lengths in feet: A = 0.8 / 0.3048 ≈ 2.6247 and B = 0.4 /
            // 0.3048 ≈ 1.3123.
            Rebar l = _Converter.CreateRebar(LBar(LContour()), null);
            Assert.Equal("Standard - 11", _Doc.GetElement(l.GetShapeId()).Name);
            Assert.Equal(0.8 / 0.3048, l.GetParameters("A")[0].AsDouble(), 9);
            Assert.Equal(0.4 / 0.3048, l.GetParameters("B")[0].AsDouble(), 9);

            REXFamilyType_RebarBarType bar = HostRuleTests.BarType(_Library);
            REXFamilyType_RebarHook none = _Library.GetFamilyRebarHook(EHookAngles.none, false, false);
            Rebar round = _Converter.CreateRebar(_Library.GetRoundRebar(new REXxyz(0, 0, 0), new REXxyz(0, 0, 1), 0.3, 0.2, bar, true, none, none), null);
            // R of 0.156 m is half of 0.3 plus 0.006, half the 0.012 m bar diameter, consistent
            // with the 0.256 m the round bar in HostRuleTests gets from 0.5.
            Assert.Equal(0.156 / 0.3048, round.GetParameters("R")[0].AsDouble(), 9);
            Rebar spiral = _Converter.CreateRebar(_Library.GetSpiralRebar(new REXxyz(0, 0, 0), new REXxyz(0, 0, 1), 0.3, 2, 0.1, bar, true, none, none), null);
            // The spiral's 2 and 0.1 arguments come back in feet on the two parameters read here
            // by id.
            Assert.Equal(2 / 0.3048, spiral.get_Parameter((BuiltInParameter)(-1017043)).AsDouble(), 9);
            Assert.Equal(0.1 / 0.3048, spiral.get_Parameter((BuiltInParameter)(-1017042)).AsDouble(), 9);

            List<REXxyz> free = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(1, 0, 0), new REXxyz(1, 1, 0), new REXxyz(2, 1, 0), new REXxyz(2, 3, 0) };
            // The five-point free contour matches no catalogue code, so the bar is placed without
            // a shape and its shape id is -1.
            Rebar made = _Converter.CreateRebar(_Library.GetRebar(free, bar, false, none, none, "barlib7_iso"), null);
            Assert.Equal(-1, made.GetShapeId().Value);
        }

        [Fact]
        public void ReadsAPlacedBarBackWithItsLayout()
        {
            List<REXxyz> contour = LContour();
            Rebar rebar = _Converter.CreateRebar(LBar(contour), null);
            // The layout is set through three parameters by id; the last two come back below as
            // count 4 and spacing 0.5 ft.
            rebar.get_Parameter((BuiltInParameter)(-1017011)).Set(3);
            rebar.get_Parameter((BuiltInParameter)(-1017012)).Set(4);
            rebar.get_Parameter((BuiltInParameter)(-1017013)).Set(0.5);

            REXxyz normal, distribution;
            double spacing;
            int count;
            // GetRebarContour returns the contour in metres, and through its out values the plane
            // normal, spacing, count and distribution direction.
            List<REXxyz> read = _Converter.GetRebarContour(rebar, out normal, out spacing, out count, out distribution).GetPointList(true);
            Assert.Equal(3, read.Count);
            for (int i = 0; i < 3; i++)
            {
                HostRuleTests.AssertPoint(contour[i], read[i]);
            }
            // Only the absolute y is checked, so a normal pointing either way across the plane y =
            // 2 passes.
            Assert.Equal(1, Math.Abs(normal.y), 9);
            Assert.Equal(4, count);
            // The 0.5 ft spacing set on the element comes back in metres, 0.5 × 0.3048 = 0.1524.
            Assert.Equal(0.5 * 0.3048, spacing, 9);
            Assert.Equal(1, Math.Abs(distribution.y), 9);
        }

        [Fact]
        public void ConvertsADescriptionBetweenHostAndLibraryUnits()
        {
            REXRebarBarTypeDescription bar = HostRuleTests.BarType(_Library).Parameters;
            // With the first flag false, values go into host units in a returned description:
            // 0.012 m becomes 0.012 / 0.3048 ≈ 0.03937 ft. The passed description keeps 0.012.
            REXRebarBarTypeDescription host = (REXRebarBarTypeDescription)_Converter.Recalculate(bar, false, ECategoryType.REBAR_BARTYPE, true);

            Assert.Equal(0.012 / 0.3048, host.BarDiameter, 9);
            Assert.Equal(0.012, bar.BarDiameter, 9);
            // With the flag true, the host copy converts back to 0.012 m.
            Assert.Equal(0.012, ((REXRebarBarTypeDescription)_Converter.Recalculate(host, true, ECategoryType.REBAR_BARTYPE, false)).BarDiameter, 9);
            // The CUSTOM category makes Recalculate raise ExceptionContentGenerator instead of
            // returning.
            Assert.Throws<ExceptionContentGenerator>(() => _Converter.Recalculate(bar, true, ECategoryType.CUSTOM, true));
        }

        [Fact]
        public void WritesMaterialCharacteristicsIntoThePropertySet()
        {
            Element material = _Converter.GetElement(Steel(), ECategoryType.MATERIAL);
            REXMaterialCharacteristics characteristics = new REXMaterialCharacteristics() { E = 2e11, NU = 0.25, RE = 4.5e8 };
            // The characteristics are checked by reading the element back as a family, so they
            // must survive the trip into the element and back out.
            _Converter.ApplyCharacteristic2PropertySet(characteristics, material, EMaterial.STEEL);

            REXFamilyType_Material read = (REXFamilyType_Material)_Converter.GetFamily(material, ECategoryType.MATERIAL);
            Assert.Equal(2e11, read.Parameters.Characteristics.E, 3);
            Assert.Equal(0.25, read.Parameters.Characteristics.NU, 9);
            Assert.Equal(4.5e8, read.Parameters.Characteristics.RE, 3);
            Assert.Equal(EMaterial.STEEL, read.Material);
        }

        [Fact]
        public void ListsNamesInUseAndChecksSupport()
        {
            _Converter.GetElement(Steel(), ECategoryType.MATERIAL);
            // The name S355 is listed once its element exists in the document.
            Assert.Contains("S355", _Converter.GetExistingNames(Steel(), ECategoryType.MATERIAL, true));
            Assert.True(_Converter.IsElementSupported(_Library.GetFamilyRebarShape("11", false, "barlib7_iso"), ECategoryType.REBAR_SHAPE));
            // A code missing from the catalogue, 99, is unsupported, and so is a material asked
            // for as a rebar shape.
            Assert.False(_Converter.IsElementSupported(_Library.GetFamilyRebarShape("99", false, "barlib7_iso"), ECategoryType.REBAR_SHAPE));
            Assert.False(_Converter.IsElementSupported(Steel(), ECategoryType.REBAR_SHAPE));
        }

        [Fact]
        public void RegistersACustomCategoryAndMakesItsTypes()
        {
            string parameters = Path.Combine(_Dir, "fields.xml"), templates = Path.Combine(_Dir, "templates.xml");
            // Name is the identity field and Length is a length. The template Anchor points at
            // anchor.rfa in the same directory, which declares a Length parameter.
            File.WriteAllText(parameters, "<Fields><Field name='Name' unit='UC_String' identity='1'/><Field name='Length' unit='UC_Length'/></Fields>");
            File.WriteAllText(templates, "<Templates><Template name='Anchor' family='anchor.rfa'/></Templates>");
            File.WriteAllText(Path.Combine(_Dir, "anchor.rfa"), "<Family category='OST_GenericModel'><Parameter name='Length'/></Family>");
            Assert.True(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", parameters, templates, _Dir, BuiltInCategory.OST_GenericModel));
            // Registering the same category name a second time returns false.
            Assert.False(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", parameters, templates, _Dir, BuiltInCategory.OST_GenericModel));

            AnchorFamily anchor = new AnchorFamily();
            ((AnchorDescription)anchor.Description).Name = "A12";
            ((AnchorDescription)anchor.Description).Length = 0.1;
            // The first request names the category; the second, without a name, must find the same
            // element.
            Element made = _Converter.GetElement(anchor, "Anchors");
            Assert.Same(made, _Converter.GetElement(anchor));
            // The element holds Length in feet; reading the family back returns 0.1 m.
            Assert.Equal(0.1 / 0.3048, made.GetParameters("Length")[0].AsDouble(), 9);
            AnchorDescription read = (AnchorDescription)_Converter.GetFamily(made).Description;
            Assert.Equal("A12", read.Name);
            Assert.Equal(0.1, read.Length, 9);
        }

        [Fact]
        public void MapsADocumentElementToALibraryFamily()
        {
            IMapConverter map = _Converter;
            Element stahl = _Doc.GetElement(Material.Create(_Doc, "Stahl"));
            // Maps an existing document material, not made from the library, to the steel family;
            // it then reads back as mapped but not certified.
            map.SetMapElement(true, stahl, Steel(), ECategoryType.MATERIAL);

            REXFamilyType_Material mapped = (REXFamilyType_Material)_Converter.GetFamily(stahl);
            Assert.False(mapped.Certified);
            Assert.True(mapped.Mapped);
            Assert.Equal("S355", mapped.Parameters.NAME);
            string path = Path.Combine(_Dir, "user.xml");
            map.SaveUserMap(path);
            // After a reset the mapping is gone, and loading the saved file brings it back.
            map.ResetUserMap();
            Assert.Null(map.GetMapElement(stahl, ECategoryType.MATERIAL));
            map.LoadUserMap(path);
            Assert.Equal("S355", ((REXFamilyType_Material)map.GetMapElement(stahl, ECategoryType.MATERIAL)).Parameters.NAME);
            Assert.Empty(map.GetLabels(ECategoryType.MATERIAL));
            // The content mapper refers back to the converter that owns it.
            Assert.Same(_Converter, _Converter.ContentMapper.Converter);
        }

        [Fact]
        public void CloseStoresTheCertificationForTheNextConverter()
        {
            Element bar = _Converter.GetElement(HostRuleTests.BarType(_Library), ECategoryType.REBAR_BARTYPE);
            Element shape = _Converter.GetElement(_Library.GetFamilyRebarShape("21", false, "barlib7_iso"), ECategoryType.REBAR_SHAPE);
            // Close stores the certification in the document. The new converter on the same
            // document then reads the bar with its EC2 database, steel and size, and finds the
            // same element again instead of making a new one.
            _Converter.Close();

            _Converter = new RVTFamilyConverter(_Doc, true);
            REXFamilyType_RebarBarType barRead = (REXFamilyType_RebarBarType)_Converter.GetFamily(bar);
            Assert.True(barRead.Certified);
            Assert.Equal("EC2", barRead.Parameters.DBName);
            Assert.Equal("B500B", barRead.Parameters.Steel);
            Assert.Equal("12", barRead.Parameters.BarSize);
            Assert.True(_Converter.GetFamily(shape).Certified);
            Assert.Same(bar, _Converter.GetElement(HostRuleTests.BarType(_Library), ECategoryType.REBAR_BARTYPE));
        }
    }
}
