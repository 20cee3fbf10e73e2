/*
 * Registers a caller-defined Anchor category with REXFamilyConverter and checks that families are
 * found, loaded and unit-converted from an XML catalogue through the category's name. Each
 * instance gets its own temporary directory, which the constructor fills with a fields file and an
 * "anchors" catalogue and Dispose removes recursively. xUnit builds a fresh instance per test, so
 * tests share no files or registrations. Each test registers the factory on its own fresh
 * converter before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// A caller's own description of its custom category.
    /// </summary>
    [Serializable]
    public class AnchorDescription : REXCustomDescription
    {
        public string Name { get; set; }
        public double Length { get; set; }
        public double Diameter { get; set; }

        public AnchorDescription()
        {
        }

        public AnchorDescription(AnchorDescription pattern)
            : base(pattern)
        {
        }

        public override string GetTypeName()
        {
            return "Anchor";
        }

        public override object Clone()
        {
            return new AnchorDescription(this);
        }

        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> list = base.GetPropertyStringList(Version);
            // The three names match the properties declared above and are appended after the base
            // list.
            list.AddRange(new string[] { "Name", "Length", "Diameter" });
            return list;
        }
    }

    /// <summary>
    /// A caller's own family type of its custom category.
    /// </summary>
    [Serializable]
    public class AnchorFamily : REXFamilyType_Custom
    {
        public AnchorFamily()
        {
            Description = new AnchorDescription();
        }

        public AnchorFamily(AnchorFamily pattern)
            : base(pattern)
        {
            // Builds a separate AnchorDescription from the pattern's, so a clone and its pattern
            // do not hold one description object. The cast assumes the pattern's Description is an
            // AnchorDescription.
            Description = new AnchorDescription((AnchorDescription)pattern.Description);
        }

        public override string CustomCategory
        {
            // Matches the catalogue's Database category attribute and the name the tests pass to
            // RegisterCustomFactory.
            get { return "Anchors"; }
        }

        public override object Clone()
        {
            return new AnchorFamily(this);
        }
    }

    public class CustomCategoryTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly REXFamilyConverter _Converter = new REXFamilyConverter();
        private readonly string _Parameters;

        public CustomCategoryTests()
        {
            Directory.CreateDirectory(_Dir);
            _Parameters = Path.Combine(_Dir, "anchor-fields.txt");
            // Length and Diameter carry the UC_Length unit type, which the "anchors" catalogue
            // maps to mm; Name is a UC_String and is not converted.
            File.WriteAllText(_Parameters, "<Fields>"
                + "<Field name='Name' db='name' unit='UC_String' identity='1' template='1'/>"
                + "<Field name='Length' unit='UC_Length'/>"
                + "<Field name='Diameter' unit='UC_Length' template='1'/></Fields>");
            WriteAnchors("anchors", "<Units><Unit type='UC_Length'>mm</Unit></Units>");
        }

        public void Dispose()
        {
            Directory.Delete(_Dir, true);
        }

        private void WriteAnchors(string name, string units)
        {
            // A12 gives Length both as an attribute (100) and as an empty element, and the
            // GetFamily check expects 0.1, the attribute's 100 mm. The units string lands after
            // Families, so passing "" leaves the catalogue without a Units section.
            File.WriteAllText(Path.Combine(_Dir, name + ".xml"), "<Catalogue><Database category='Anchors'/><Families>"
                + "<Anchor name='A12' Length='100'><Diameter>12</Diameter><Length/></Anchor>"
                + "<Anchor name='A16' Length='150'><Diameter>16</Diameter></Anchor></Families>" + units + "</Catalogue>");
        }

        private static AnchorFamily Anchor(string name)
        {
            AnchorFamily fam = new AnchorFamily();
            ((AnchorDescription)fam.Description).Name = name;
            return fam;
        }

        [Fact]
        public void ARegisteredCustomCategoryIsUsedThroughItsName()
        {
            Assert.True(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", _Parameters));

            List<REXDBDescription> list = _Converter.GetDBList(Anchor("A16"), _Dir, "Anchors");
            // Only A16 matches the Anchor("A16") key, and DBName is the catalogue's file name
            // without its extension.
            AnchorDescription entry = (AnchorDescription)Assert.Single(list);
            // 16 mm through the catalogue's mm unit gives 0.016, compared to nine decimals.
            Assert.Equal(0.016, entry.Diameter, 9);
            Assert.Equal("anchors", entry.DBName);
            Assert.Single(_Converter.GetDBList(Anchor("A12"), "anchors", _Dir, "Anchors"));

            AnchorDescription wanted = new AnchorDescription() { Name = "A12", DBName = "anchors", Directory = _Dir };
            AnchorFamily fam = (AnchorFamily)_Converter.GetFamily(wanted, "Anchors");
            Assert.Equal(0.1, ((AnchorDescription)fam.Description).Length, 9);

            Assert.Equal(2, _Converter.GetFamilies(_Dir, "anchors", "Anchors").Count);
            Assert.Equal(2, _Converter.GetFamilies(Path.Combine(_Dir, "anchors.xml"), "Anchors").Count);
            // A category name that was never registered yields null, not an empty list.
            Assert.Null(_Converter.GetFamilies(_Dir, "anchors", "Bolts"));
            // A description without its database has no family.
            Assert.Null(new REXCustomFactory<AnchorFamily, AnchorDescription>("Anchors", (RexConversionSettings)_Converter.Settings).GetFamily(new AnchorDescription() { Name = "A12" }, EElementType.UNKNOWN, EMaterial.UNKNOWN));
        }

        [Fact]
        public void RegistrationRefusesATakenOrBuiltInName()
        {
            Assert.True(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", _Parameters));
            // Registration fails for a name already taken, for the built-in MATERIAL name and for
            // a fields file that does not exist.
            Assert.False(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", _Parameters));
            Assert.False(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("MATERIAL", _Parameters));
            Assert.False(_Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Other", Path.Combine(_Dir, "missing.txt")));
        }

        [Fact]
        public void TextValuesConvertByUnitTypeAndTheDatabasesUnits()
        {
            WriteAnchors("plain", "");
            _Converter.RegisterCustomFactory<AnchorFamily, AnchorDescription>("Anchors", _Parameters);
            // Index 1 is A16, the second Anchor in file order. "plain" has no Units section, so
            // its values stay as written (150, 16), while "anchors" turns 150 mm into 0.15.
            AnchorDescription inMm = (AnchorDescription)_Converter.GetFamilies(_Dir, "anchors", "Anchors")[1].Description;
            AnchorDescription asWritten = (AnchorDescription)_Converter.GetFamilies(_Dir, "plain", "Anchors")[1].Description;
            Assert.Equal("A16", inMm.Name);
            Assert.Equal(0.15, inMm.Length, 9);
            Assert.Equal(150, asWritten.Length);
            Assert.Equal(16, asWritten.Diameter);
        }
    }
}
