/*
 * Checks the description model the converters build on, with no host involved. Copy constructors
 * and Clone give copies that own their nested parts, and CompareTo returns 0 only while compared
 * values match. GetDBParams exposes identity keys and values under its two flags, and a family
 * type survives a binary serialization round trip. Each test builds its own objects, mostly
 * through the BarType helper, so the tests share no state.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using REX.ContentGenerator.Families;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// The rules of the property-list driven description model that every job rests on.
    /// </summary>
    public class FamilyModelTests
    {
        /// <summary>
        /// Fills every property the tests check with a non-default value, so a copy or round trip
        /// that drops one is caught. The hook length 0.1 is stored for one combination of flags and
        /// angle 135; reading it back needs the same first three arguments to GetHookLength.
        /// </summary>
        private static REXRebarBarTypeDescription BarType()
        {
            REXRebarBarTypeDescription d = new REXRebarBarTypeDescription("norm");
            d.Directory = "dir";
            d.Steel = "B500";
            d.BarSize = "12";
            d.BarDiameter = 0.012;
            d.StandardBendDiameter = 0.048;
            d.Mass = 0.888;
            d.PlainBar = true;
            d.SetHookLength(true, false, EHookAngles.angle135, 0.1, false);
            return d;
        }

        [Fact]
        public void CopyKeepsEveryListedPropertyAndClonesNestedParts()
        {
            REXRebarBarTypeDescription pattern = BarType();
            // The copy constructor must carry the database name, which the pattern only received
            // through its constructor, as well as the settable properties.
            REXRebarBarTypeDescription copy = new REXRebarBarTypeDescription(pattern);
            Assert.Equal("norm", copy.DBName);
            Assert.Equal("dir", copy.Directory);
            Assert.Equal(0.888, copy.Mass);
            Assert.True(copy.PlainBar);
            Assert.Equal(0.1, copy.GetHookLength(true, false, EHookAngles.angle135));
            // NotSame shows the stirrup hook description is cloned rather than shared, so editing
            // the copy's hook cannot reach the pattern.
            Assert.NotSame(pattern.StirrupHook, copy.StirrupHook);

            REXFamilyType_Material mat = new REXFamilyType_Material();
            mat.Parameters.Description.NAME = "S235";
            mat.Parameters.Characteristics.E = 2.1e11;
            // Clone must copy Parameters and Characteristics too: setting the clone's E to 1
            // leaves the pattern at 2.1e11.
            REXFamilyType_Material matCopy = (REXFamilyType_Material)mat.Clone();
            matCopy.Parameters.Characteristics.E = 1;
            // The name set through Parameters.Description.NAME reads back on the clone through
            // Parameters.NAME.
            Assert.Equal("S235", matCopy.Parameters.NAME);
            Assert.Equal(2.1e11, mat.Parameters.Characteristics.E);

            REXRebarShapeDescription shape = new REXRebarShapeDescription("barlib7_iso") { Code = "21" };
            shape.Dimensions.A = 2;
            REXRebarShapeDescription shapeCopy = (REXRebarShapeDescription)shape.Clone();
            shapeCopy.Dimensions.A = 3;
            // Dimensions are copied as well: the clone's A moves from 2 to 3 while the pattern
            // keeps 2.
            Assert.Equal(2, shape.Dimensions.A);
        }

        [Fact]
        public void CompareToTellsEqualFromDifferent()
        {
            REXMaterialDBDescription a = new REXMaterialDBDescription("mat");
            a.NAME = "C30";
            a.Characteristics.E = 3.3e10;
            REXMaterialDBDescription b = new REXMaterialDBDescription(a);
            // A description built from another compares as 0; changing one nested characteristic
            // is enough to make it non-zero.
            Assert.Equal(0, a.CompareTo(b));
            b.Characteristics.E = 3.4e10;
            Assert.NotEqual(0, a.CompareTo(b));
            // A description of another type compares as non-zero instead of throwing.
            Assert.NotEqual(0, a.CompareTo(new REXBoltDescription()));

            REXRebarShapeDescription s1 = new REXRebarShapeDescription("barlib7_iso") { Code = "11" };
            REXRebarShapeDescription s2 = new REXRebarShapeDescription("barlib7_iso") { Code = "11" };
            s1.Dimensions.B = 0.5;
            // Same catalogue and code still compare as different while one dimension differs;
            // setting B on both restores equality.
            Assert.NotEqual(0, s1.CompareTo(s2));
            s2.Dimensions.B = 0.5;
            Assert.Equal(0, s1.CompareTo(s2));
        }

        [Fact]
        public void DatabaseParamsCarryEachDescriptionsIdentityKeys()
        {
            // With both flags set, the database name appears under db, together with Steel,
            // Rebar_size, PlainBar and bar_diam. Mass is not among the keys, so GetString gives an
            // empty string for it.
            REXDBParams bar = BarType().GetDBParams(true, true);
            Assert.Equal("norm", bar.GetString("db"));
            Assert.Equal("B500", bar.GetString("Steel"));
            Assert.Equal("12", bar.GetString("Rebar_size"));
            Assert.Equal(true, bar.GetObject("PlainBar"));
            Assert.Equal(0.012, bar.GetObject("bar_diam"));
            Assert.Equal("", bar.GetString("Mass"));

            REXMaterialDBDescription mat = new REXMaterialDBDescription("mat");
            mat.NAME = "S355";
            mat.Characteristics.E = 2.1e11;
            // The first flag alone yields identity keys such as NAME but not the characteristic E.
            // The second flag alone yields E.
            REXDBParams matParams = mat.GetDBParams(true, false);
            Assert.Equal("S355", matParams.GetString("NAME"));
            Assert.Equal("", matParams.GetString("E"));
            Assert.Equal(2.1e11, mat.GetDBParams(false, true).GetObject("E"));

            REXRebarShapeDescription shape = new REXRebarShapeDescription("barlib7_aci") { Code = "S1" };
            shape.Dimensions.A = 0.3;
            REXDBParams shapeParams = shape.GetDBParams(true, true);
            Assert.Equal("S1", shapeParams.GetString("Code"));
            Assert.Equal(0.3, shapeParams.GetObject("A"));

            REXRebarHookDescription hook = new REXRebarHookDescription() { Angle = EHookAngles.angle135, Seismic = true };
            // Hook values are stored as integers: Seismic true becomes 1 and the angle becomes its
            // enum value.
            REXDBParams hookParams = hook.GetDBParams(true, false);
            Assert.Equal(1, hookParams.GetObject("seis"));
            Assert.Equal((int)EHookAngles.angle135, hookParams.GetObject("angle"));

            // Parameters read back into a description fill the properties of the same name.
            REXRebarShapeDimensions dims = new REXRebarShapeDimensions(shapeParams);
            Assert.Equal(0.3, dims.A);
        }

        [Fact]
        public void FamilySurvivesSerializationRoundTrip()
        {
            // Built with type name B500-12, steel and a true flag that the round trip must bring
            // back as Certified.
            REXFamilyType_RebarBarType fam = new REXFamilyType_RebarBarType("Rebar", "B500-12", EElementType.UNKNOWN, true, EMaterial.STEEL);
            fam.Parameters = BarType();
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, fam);
            // Rewinding is required; otherwise Deserialize would start reading at the end of the
            // stream.
            stream.Position = 0;
            REXFamilyType_RebarBarType back = (REXFamilyType_RebarBarType)formatter.Deserialize(stream);

            Assert.Equal("B500-12", back.TypeName);
            Assert.Equal(EMaterial.STEEL, back.Material);
            Assert.True(back.Certified);
            Assert.True(back.Parameters.PlainBar);
            Assert.Equal(0.1, back.Parameters.GetHookLength(true, false, EHookAngles.angle135));
            // CompareTo returning 0 checks every compared property of the bar description at once,
            // not only the ones asserted above.
            Assert.Equal(0, back.Parameters.CompareTo(fam.Parameters));
        }
    }
}
