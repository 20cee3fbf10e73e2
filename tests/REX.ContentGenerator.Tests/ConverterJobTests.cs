/*
 * Runs the family converter end to end against scratch databases written into a temporary
 * directory of each test's own: material tables through DatabaseFactoryTests' writer and bar norms
 * as small XML files through WriteNorm. Each test calls public lookups of one converter (database
 * listings, families, templates, aliases, bar types, shapes, hooks, alias maps) and checks the
 * parameters of what comes back. Some tests change converter settings such as MultiSearch, and two
 * check that the database access goes back to DBROOT after a query by file path. Dispose closes
 * the converter before the directory is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Map;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// One test per library-side job, through REXFamilyConverter as a caller uses it.
    /// </summary>
    public class ConverterJobTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance: xUnit builds a fresh class instance for every test, so each
        /// test gets its own directory and its own converter.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly REXFamilyConverter _Converter = new REXFamilyConverter();

        public ConverterJobTests()
        {
            // Two sibling directories, so tests can place databases of the same name in "a" and
            // "b" and see which one a search returns.
            Directory.CreateDirectory(Path.Combine(_Dir, "a"));
            Directory.CreateDirectory(Path.Combine(_Dir, "b"));
        }

        /// <summary>
        /// Close comes before the recursive delete. CloseReleasesTheDatabases shows that after
        /// Close the converter answers further queries with null.
        /// </summary>
        public void Dispose()
        {
            _Converter.Close();
            Directory.Delete(_Dir, true);
        }

        private string Dir(string sub)
        {
            return Path.Combine(_Dir, sub);
        }

        /// <summary>
        /// Each row is one record as attribute-style text (NAME='S235' ...). The table name and
        /// field list come from DatabaseFactoryTests, so rows must match MaterialFields.
        /// </summary>
        private void WriteMaterials(string path, params string[] rows)
        {
            DatabaseFactoryTests.WriteDb(path, "MATERIALS", DatabaseFactoryTests.MaterialFields, rows);
        }

        private static REXFamilyType_Material Material(string name)
        {
            REXFamilyType_Material mat = new REXFamilyType_Material();
            mat.Parameters.NAME = name;
            return mat;
        }

        /// <summary>
        /// A metric bar norm with one diameter per size given, for steel B500 and plain steel S235.
        /// </summary>
        internal static void WriteNorm(string path, params int[] sizes)
        {
            // The whole norm is built as one string with single-quoted attributes. HookAngles
            // lists 90, 135 and 180, and each Diam's HookLength gives one value per angle, in the
            // same order.
            string xml = "<BarNorm IsMetric='1' HookLenMode='0' HookAngles='90 135 180'>";
            foreach (string steel in new string[] { "B500", "S235" })
            {
                xml += "<Steel Name='" + steel + "'>";
                foreach (int d in sizes)
                {
                    // For d = 12 this writes BendDiam='48', HookBendDiam='48',
                    // StirrupBendDiam='24' and HookLength='120 96 60'. Plain is 1 only under S235,
                    // so every size exists once as a deformed bar and once as a plain bar.
                    xml += "<Diam Name='" + d + "' Plain='" + (steel == "S235" ? 1 : 0) + "' Mass='1' Stress='500' Diameter='" + d + "' MaxLength='12000' BendDiam='" + 4 * d
                        + "' HookBendDiam='" + 4 * d + "' StirrupBendDiam='" + 2 * d + "' StirrupHookBendDiam='" + 2 * d + "' HookLength='" + 10 * d + " " + 8 * d + " " + 5 * d
                        + "' StirrupHookLength='1 2 3' SeismicHookLength='1 2 3' SeismicStirrupHookLength='1 2 3'/>";
                }
                xml += "</Steel>";
            }
            File.WriteAllText(path, xml + "</BarNorm>");
        }

        [Fact]
        public void ListsTheEntriesOfAFamilyInOneOrSeveralDirectories()
        {
            // Same material name in both directories, with a different E, so the directory of a
            // hit shows where it came from.
            WriteMaterials(Path.Combine(Dir("a"), "mat.db"), "NAME='S235' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'");
            WriteMaterials(Path.Combine(Dir("b"), "mat.db"), "NAME='S235' SECOND_NAME='' TYPE='1' E='2' NU='0.3' RO='1'", "NAME='S355' SECOND_NAME='' TYPE='1' E='2' NU='0.3' RO='1'");

            // The overload with a database name and one directory is expected to answer from that
            // directory, here "b".
            Assert.Equal(Dir("b"), _Converter.GetDBList(Material("S235"), "mat", Dir("b"), ECategoryType.MATERIAL)[0].Directory);
            // A list of database names: "none" does not exist, and only "mat" in "a" gives one
            // entry.
            Assert.Single(_Converter.GetDBList(Material("S235"), new List<string>() { "none", "mat" }, Dir("a"), ECategoryType.MATERIAL));
            // A list of families searched in "b" gives one entry per family found, two here.
            Assert.Equal(2, _Converter.GetDBList(new List<REXFamilyType>() { Material("S235"), Material("S355") }, Dir("b"), ECategoryType.MATERIAL).Count);

            // With several directories and MultiSearch off, the search is expected to stop at the
            // first directory holding a match, here "a".
            List<REXDBDescription> first = _Converter.GetDBList(Material("S235"), ECategoryType.MATERIAL, Dir("a"), Dir("b"));
            Assert.Single(first);
            Assert.Equal(Dir("a"), first[0].Directory);
            ((RexConversionSettings)_Converter.Settings).MultiSearch = true;
            // With MultiSearch on, both directories' matches come back.
            Assert.Equal(2, _Converter.GetDBList(Material("S235"), ECategoryType.MATERIAL, Dir("a"), Dir("b")).Count);

            // With no directory given, the test still expects exactly one entry for S235.
            Assert.Single(_Converter.GetDBList(Material("S235"), ECategoryType.MATERIAL));
            // A category that does not fit a material database gives null rather than an empty
            // list.
            Assert.Null(_Converter.GetDBList(Material("S235"), "mat", Dir("a"), ECategoryType.REBAR_HOOK));
        }

        [Fact]
        public void TurnsADatabaseEntryIntoAFamily()
        {
            WriteMaterials(Path.Combine(Dir("a"), "mat.db"), "NAME='C30' SECOND_NAME='' TYPE='2' E='3.3e10' NU='0.2' RO='24525'");
            REXDBDescription desc = _Converter.GetDBList(Material("C30"), "mat", Dir("a"), ECategoryType.MATERIAL)[0];
            REXFamilyType_Material fam = (REXFamilyType_Material)_Converter.GetFamily(desc, ECategoryType.MATERIAL);
            Assert.Equal(3.3e10, fam.Parameters.Characteristics.E);
            Assert.Equal(EMaterial.CONCRETE, fam.Material);
            Assert.True(fam.Certified);
        }

        private class StressFilter : REXContentFilter
        {
            public override bool ValidateDescription(REXDescription desc)
            {
                // Keeps only materials whose RE exceeds 300e6, so of 235e6 and 355e6 only S355
                // passes.
                return ((REXMaterialDBDescription)desc).Characteristics.RE > 300e6;
            }
        }

        [Fact]
        public void GivesAllFamiliesOfADatabaseByDirectoryOrByPath()
        {
            string[] rows = { "NAME='S235' SECOND_NAME='' TYPE='1' E='2.1e11' NU='0.3' RO='1'", "NAME='S355' SECOND_NAME='' TYPE='1' E='2.1e11' NU='0.3' RO='1'" };
            // The extra RE:double field is appended to the standard field list, and every row
            // carries its own RE value.
            DatabaseFactoryTests.WriteDb(Path.Combine(Dir("a"), "mat.db"), "MATERIALS", DatabaseFactoryTests.MaterialFields + " RE:double", rows[0] + " RE='235e6'", rows[1] + " RE='355e6'");
            WriteMaterials(Path.Combine(Dir("b"), "ado.mdb"), rows);

            Assert.Equal(2, _Converter.GetFamilies(Dir("a"), "mat", ECategoryType.MATERIAL).Count);
            List<REXFamilyType> strong = _Converter.GetFilteredFamilies(Dir("a"), "mat", new StressFilter(), ECategoryType.MATERIAL);
            Assert.Equal("S355", ((REXFamilyType_Material)strong[0]).Parameters.NAME);
            Assert.Single(strong);

            // The path's own access reads the ADO file and is given back afterwards.
            Assert.Equal(2, _Converter.GetFamilies(Path.Combine(Dir("b"), "ado.mdb"), ECategoryType.MATERIAL).Count);
            // After the query by path, the converter's access setting is expected to be DBROOT
            // again.
            Assert.Equal(EDBAccess.DBROOT, ((RexConversionSettings)_Converter.Settings).DatabaseAccess);
            // Read by directory and name under the restored access, the ADO file gives no
            // families.
            Assert.Empty(_Converter.GetFamilies(Dir("b"), "ado", ECategoryType.MATERIAL));
        }

        [Fact]
        public void GivesTheSavedAccessBackWhenAPathQueryFails()
        {
            WriteMaterials(Path.Combine(Dir("a"), "mats.db"), "NAME='S235' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'", "NAME='S275' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'", "NAME='S355' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'");
            // "mats.mdb" does not exist (the file is mats.db) and the category is wrong, so the
            // query gives null. The saved access must still be restored.
            Assert.Null(_Converter.GetFamilies(Path.Combine(Dir("a"), "mats.mdb"), ECategoryType.REBAR_HOOK));
            Assert.Equal(EDBAccess.DBROOT, ((RexConversionSettings)_Converter.Settings).DatabaseAccess);
            // Three families read afterwards show the converter still works normally after the
            // failed query.
            Assert.Equal(3, _Converter.GetFamilies(Dir("a"), "mats", ECategoryType.MATERIAL).Count);
        }

        [Fact]
        public void MakesTemplatesDefaultsAndFamiliesOfAliases()
        {
            // A template carries the requested material and is certified.
            REXFamilyType template = _Converter.GetFamilyTemplate(EElementType.UNKNOWN, EMaterial.WOOD, ECategoryType.MATERIAL);
            Assert.Equal(EMaterial.WOOD, template.Material);
            Assert.True(template.Certified);
            // The default family takes the given name "Oak" and is expected to have E = 1.1e10.
            REXFamilyType_Material wood = (REXFamilyType_Material)_Converter.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.WOOD, ECategoryType.MATERIAL, "Oak");
            Assert.Equal(1.1e10, wood.Parameters.Characteristics.E);
            Assert.Equal("Oak", wood.Parameters.NAME);

            // The sample profile database names "IPE 200" by the alias "IPE200".
            REXFamilyType_DBSection section = (REXFamilyType_DBSection)_Converter.GetEmptyFamilyOfAlias(EElementType.UNKNOWN, "IPE200", ECategoryType.SECTION_DB);
            Assert.Equal("IPE 200", section.Parameters.Description.NAME);
            Assert.Equal("EN_Profiles", section.Parameters.DBName);
            // A family made from an alias is not certified, unlike the template above.
            Assert.False(section.Certified);
            Assert.Equal("S235", _Converter.GetNameForAlias("Steel 235", ECategoryType.MATERIAL));
        }

        [Fact]
        public void FindsTheBarTypeOfTheNearestLowerDiameterOfTheSameSteel()
        {
            WriteNorm(Path.Combine(Dir("a"), "norm.db"), 10, 12, 16);
            List<REXFamilyType> types = _Converter.GetFamilies(Dir("a"), "norm", ECategoryType.REBAR_BARTYPE);
            // Two steels times three sizes make six bar types.
            Assert.Equal(6, types.Count);
            REXFamilyType_RebarBarType pattern = new REXFamilyType_RebarBarType();
            pattern.Parameters.Steel = "S235";
            pattern.Parameters.BarSize = "14";
            pattern.Parameters.BarDiameter = 0.014;

            // With true, the expected match is the same steel's nearest smaller diameter: 14 mm
            // has no entry, so 12 is returned.
            REXFamilyType_RebarBarType found = (REXFamilyType_RebarBarType)_Converter.FindFamily(pattern, types, true);
            Assert.Equal("S235", found.Parameters.Steel);
            Assert.Equal("12", found.Parameters.BarSize);
            // With false, only an exact match counts, and none exists for 14 mm.
            Assert.Null(_Converter.FindFamily(pattern, types, false));
            pattern.Parameters.BarDiameter = 0.008;
            // At 8 mm no smaller diameter exists, yet the test expects size 10.
            Assert.Equal("10", ((REXFamilyType_RebarBarType)_Converter.FindFamily(pattern, types, true)).Parameters.BarSize);
        }

        [Fact]
        public void GivesDatabasePropertiesAndLocations()
        {
            WriteMaterials(Path.Combine(Dir("a"), "RMAT001.db"), "NAME='A36' SECOND_NAME='' TYPE='1' E='29000' NU='0.3' RO='1'");
            // The test expects "kip/in2" as the UC_Stress property of a database named RMAT001.
            Assert.Equal("kip/in2", _Converter.GetDbProperty(ECategoryType.MATERIAL, Dir("a"), "RMAT001", "UC_Stress"));
            string library = _Converter.GetDatabaseDirectory(ECategoryType.MATERIAL);
            Assert.True(File.Exists(Path.Combine(library, "EN_Materials.db")));
            Assert.Equal(Path.Combine(library, "EN_Materials.db"), _Converter.GetDatabasePath(ECategoryType.MATERIAL, "EN_Materials"));
            Assert.EndsWith("UserDatabases", _Converter.GetUserDatabaseDirectory(ECategoryType.BOLT));
        }

        [Fact]
        public void LooksUpSectionsMaterialsAndBarTypesByNameOrAlias()
        {
            string user = _Converter.GetUserDatabaseDirectory(ECategoryType.MATERIAL);
            string db = "T" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(user);
            // A uniquely named database in the shared user directory, found through its
            // SECOND_NAME alias. The finally block deletes it even when an assertion fails, so no
            // file is left behind in that directory.
            WriteMaterials(Path.Combine(user, db + ".db"), "NAME='S275' SECOND_NAME='" + db + " steel' TYPE='1' E='2.1e11' NU='0.3' RO='1'");
            try
            {
                REXFamilyType_Material byAlias = new REXFamilyConverter().GetFamilyMaterial(db + " steel");
                Assert.Equal("S275", byAlias.Parameters.NAME);
                Assert.Equal(2.1e11, byAlias.Parameters.Characteristics.E);
                // DBName is expected to be the database file's name without its extension.
                Assert.Equal(db, byAlias.Parameters.DBName);
            }
            finally
            {
                File.Delete(Path.Combine(user, db + ".db"));
            }

            REXFamilyType_DBSection ipe = _Converter.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE200");
            Assert.Equal("IPE 200", ipe.Parameters.Description.NAME);
            Assert.Equal(28.5e-4, ipe.Parameters.Description.DIM1, 9);
            string profiles = _Converter.GetDatabaseDirectory(ECategoryType.SECTION_DB);
            // The same name and the same 53.8e-4 value match while the next value agrees, and give
            // null when it is 9999e-8 instead of 8356e-8.
            Assert.NotNull(_Converter.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE 300", 53.8e-4, 8356e-8, 0, "EN_Profiles", profiles));
            Assert.Null(_Converter.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE 300", 53.8e-4, 9999e-8, 0, "EN_Profiles", profiles));

            WriteNorm(Path.Combine(Dir("a"), "norm.db"), 10, 12);
            REXFamilyType_RebarBarType bar = _Converter.GetFamilyRebarType("B500", "12", "norm", Dir("a"));
            // Norm values in mm come back in metres: diameter 12 gives 0.012, BendDiam 48 gives
            // 0.048, and the second HookLength value, 96, gives 0.096 for the 135° hook.
            Assert.Equal(0.012, bar.Parameters.BarDiameter, 9);
            Assert.Equal(0.048, bar.Parameters.StandardBendDiameter, 9);
            Assert.Equal(0.096, bar.Parameters.GetHookLength(false, false, EHookAngles.angle135), 9);
            Assert.False(bar.Parameters.PlainBar);
        }

        [Fact]
        public void SeismicHooksTakeTheirOwnBendDiameters()
        {
            // A norm with a single hook angle and HookLenMode='1', whose seismic hook lengths
            // equal the ordinary ones.
            File.WriteAllText(Path.Combine(Dir("a"), "seismic.db"), "<BarNorm IsMetric='1' HookLenMode='1' HookAngles='135'><Steel Name='B500B'>"
                + "<Diam Name='16' Plain='0' Mass='1.578' Stress='500' Diameter='16' MaxLength='12000' BendDiam='64' HookBendDiam='64' StirrupBendDiam='32' StirrupHookBendDiam='32'"
                + " HookLength='270' StirrupHookLength='220' SeismicHookLength='270' SeismicStirrupHookLength='220'/></Steel></BarNorm>");
            REXFamilyType_RebarBarType bar = _Converter.GetFamilyRebarType("B500B", "16", "seismic", Dir("a"));
            // The first argument picks between the two expected results, 0.222 and 0.188, both of
            // which differ from the 270 and 220 written.
            Assert.Equal(0.222, bar.Parameters.GetHookLength(false, true, EHookAngles.angle135), 9);
            Assert.Equal(0.188, bar.Parameters.GetHookLength(true, true, EHookAngles.angle135), 9);
        }

        [Fact]
        public void DescribesShapesAndHooksByTheirIdentity()
        {
            REXFamilyType_RebarShape shape = _Converter.GetFamilyRebarShape("21", true, "barlib7_iso");
            // The shape's name is the catalogue and the code joined by a space.
            Assert.Equal("barlib7_iso 21", shape.Parameters.GetName());
            Assert.True(shape.Parameters.Stirrup);
            REXFamilyType_RebarHook hook = _Converter.GetFamilyRebarHook(EHookAngles.angle135, true, false);
            // An angle135 hook is expected to give an angle value of 3π/4 radians.
            Assert.Equal(Math.PI * 3 / 4, hook.Parameters.AngleValue);
            Assert.Equal(ECategoryType.REBAR_HOOK, hook.CategoryType);
        }

        [Fact]
        public void MakesRoundAndSpiralBars()
        {
            REXFamilyType_RebarBarType bar = new REXFamilyType_RebarBarType();
            bar.Parameters.BarDiameter = 0.01;
            REXFamilyType_RebarHook hook = _Converter.GetFamilyRebarHook(EHookAngles.none, false, false);
            // The axis (0,0,2) is not a unit vector. The test expects it normalised to (0,0,1) as
            // BasisZ.
            REXFamilyType_Rebar round = _Converter.GetRoundRebar(new REXxyz(1, 2, 3), new REXxyz(0, 0, 2), 0.3, 0.4, bar, true, hook, hook);
            Assert.Equal("Round", round.Shape.Parameters.Code);
            // 0.155 is half of 0.3 plus half of the 0.01 bar diameter. For the spiral, 0.105 comes
            // from 0.2 the same way.
            Assert.Equal(0.155, round.Shape.Parameters.Dimensions.R, 9);
            Assert.Equal(0.4, round.Shape.Parameters.Dimensions.G);
            Assert.Equal(new double[] { 1, 2, 3 }, round.Trans3D_Loc.Origin);
            Assert.Equal(new double[] { 0, 0, 1 }, round.Trans3D_Loc.BasisZ);

            REXFamilyType_Rebar spiral = _Converter.GetSpiralRebar(new REXxyz(), new REXxyz(1, 0, 0), 0.2, 1.5, 0.1, bar, false, hook, hook);
            Assert.Equal("Spiral", spiral.Shape.Parameters.Code);
            Assert.Equal(0.105, spiral.Shape.Parameters.Dimensions.R, 9);
            Assert.Equal(1.5, spiral.SpiralHeight);
            Assert.Equal(new double[] { 1, 0, 0 }, spiral.Trans3D_2D.BasisZ);
        }

        [Fact]
        public void KeepsTheAliasMapsOfFamilies()
        {
            IMapConverter map = _Converter.ContentMapper.Converter;
            REXFamilyType_Material target = Material("S355");
            target.Parameters.DBName = "EN_Materials";
            // true writes to the user map. After saving, a reset clears the user map, and loading
            // the saved file brings the entry back.
            map.SetMapElement(true, Material("Host steel"), target, ECategoryType.MATERIAL);
            string userMap = Path.Combine(_Dir, "user.xml");
            map.SaveUserMap(userMap);
            map.ResetUserMap();
            Assert.Null(map.GetMapElement(Material("Host steel"), ECategoryType.MATERIAL));
            map.LoadUserMap(userMap);
            REXFamilyType_Material mapped = (REXFamilyType_Material)map.GetMapElement(Material("Host steel"), ECategoryType.MATERIAL);
            Assert.Equal("S355", mapped.Parameters.NAME);
            Assert.Equal("EN_Materials", mapped.Parameters.DBName);
            // The mapping is an alias: the material is found by it with all its values.
            Assert.Equal(2.1e11, _Converter.GetFamilyMaterial("Host steel").Parameters.Characteristics.E);

            // false writes to the global map. Reloading the global map drops the entry again
            // because it was never saved.
            map.SetMapElement(false, Material("Global steel"), target, ECategoryType.MATERIAL);
            Assert.NotNull(map.GetMapElement(Material("Global steel"), ECategoryType.MATERIAL));
            map.ReloadGlobalMap();
            Assert.Null(map.GetMapElement(Material("Global steel"), ECategoryType.MATERIAL));
            Assert.Empty(map.GetLabels(ECategoryType.MATERIAL));
            // A target with no mapping of its own is expected to come back as the same instance.
            Assert.Same(target, map.GetFamilyForMap(target, ECategoryType.MATERIAL));

            // A plain bar type keeps its kind through the map.
            REXFamilyType_RebarBarType plain = new REXFamilyType_RebarBarType();
            plain.Parameters.Steel = "S235";
            plain.Parameters.PlainBar = true;
            // The bar type is stored under a material-typed key, and PlainBar must survive the
            // round trip.
            map.SetMapElement(true, Material("Host bar"), plain, ECategoryType.REBAR_BARTYPE);
            Assert.True(((REXFamilyType_RebarBarType)map.GetMapElement(Material("Host bar"), ECategoryType.REBAR_BARTYPE)).Parameters.PlainBar);
        }

        [Fact]
        public void CloseReleasesTheDatabases()
        {
            WriteNorm(Path.Combine(Dir("a"), "norm.db"), 10);
            Assert.NotNull(_Converter.GetFamilies(Dir("a"), "norm", ECategoryType.REBAR_BARTYPE));
            // After Close the same query that just succeeded gives null.
            _Converter.Close();
            Assert.Null(_Converter.GetFamilies(Dir("a"), "norm", ECategoryType.REBAR_BARTYPE));
        }
    }
}
