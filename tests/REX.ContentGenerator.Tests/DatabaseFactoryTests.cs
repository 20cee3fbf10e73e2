/*
 * Exercises the database-backed material, bolt, bolt-class, rebar and section factories against
 * tiny XML databases that each test writes into its own temporary directory. Within a test, one
 * RexConversionSettings instance is shared by the factories. Several tests change it midway,
 * through SetTempDBAccess, MultiSearch or the user map, to compare results before and after.
 * WriteDb and MaterialFields are internal so other test classes can build the same one-table
 * databases. Dispose removes the directory and everything in it after each test.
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
    /// The rules the database-backed categories rest on, on small databases each test writes.
    /// </summary>
    public class DatabaseFactoryTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly RexConversionSettings _Settings = new RexConversionSettings();

        public DatabaseFactoryTests()
        {
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(_Dir, true);
        }

        /// <summary>
        /// Writes a one-table database; fields are "name:type" pairs, rows are attribute lists.
        /// </summary>
        internal static void WriteDb(string path, string table, string fields, params string[] rows)
        {
            // Builds the XML by plain concatenation with nothing escaped, so table names, fields
            // and rows must not contain quotes that break the markup.
            string xml = "<Database><Table name='" + table + "'>";
            // fields splits on single spaces and each piece on ':', so every piece needs a colon.
            // For example, "NAME:string E:double" yields <Field name='NAME' type='string'/><Field
            // name='E' type='double'/>.
            foreach (string field in fields.Split(' '))
            {
                xml += "<Field name='" + field.Split(':')[0] + "' type='" + field.Split(':')[1] + "'/>";
            }
            foreach (string row in rows)
            {
                // Each row string is pasted in as the attributes of one Row element, so its values
                // must carry their own quotes.
                xml += "<Row " + row + "/>";
            }
            File.WriteAllText(path, xml + "</Table></Database>");
        }

        /// <summary>
        /// The six columns a material table carries. The NoNu database in the validation test drops
        /// TYPE, NU and RO and is refused.
        /// </summary>
        internal const string MaterialFields = "NAME:string SECOND_NAME:string TYPE:int E:double NU:double RO:double";

        private static REXFamilyType_Material Material(string name)
        {
            REXFamilyType_Material mat = new REXFamilyType_Material();
            mat.Parameters.NAME = name;
            return mat;
        }

        [Fact]
        public void MaterialReadThroughDbRootAndAdoIsTheSame()
        {
            // The same row goes into both a .db and a .mdb file, so both the default access and
            // ADO find a database named RMAT001.
            foreach (string ext in new string[] { ".db", ".mdb" })
            {
                WriteDb(Path.Combine(_Dir, "RMAT001" + ext), "MATERIALS", MaterialFields, "NAME='A36' SECOND_NAME='ASTM A36' TYPE='3' E='29000' NU='0.3' RO='0.000284'");
            }
            REXMaterialFactory factory = new REXMaterialFactory(_Settings);
            REXMaterialDBDescription viaDbRoot = (REXMaterialDBDescription)factory.GetDBList(Material("A36"), "RMAT001", _Dir)[0];
            // Switches this settings object to ADO for the reads that follow, so the second lookup
            // takes the other access path.
            _Settings.SetTempDBAccess(EDBAccess.ADO);
            REXMaterialDBDescription viaAdo = (REXMaterialDBDescription)factory.GetDBList(Material("A36"), "RMAT001", _Dir)[0];
            // CompareTo returning 0 shows both paths produce equal descriptions.
            Assert.Equal(0, viaDbRoot.CompareTo(viaAdo));
            Assert.Equal("ASTM A36", viaAdo.Description.SECOND_NAME);
            REXFamilyType fam = factory.GetFamily(viaAdo, EElementType.UNKNOWN, EMaterial.UNKNOWN);
            // The family's material follows the row's TYPE column; this row is expected to give
            // steel.
            Assert.Equal(EMaterial.STEEL, fam.Material);
        }

        [Fact]
        public void UnitsConvertByTheDatabasesUnitTable()
        {
            REXMaterialFactory materials = new REXMaterialFactory(_Settings);
            // Both databases hold the identical row, so any difference below comes from the
            // database name alone.
            foreach (string db in new string[] { "RMAT001", "Other" })
            {
                WriteDb(Path.Combine(_Dir, db + ".db"), "MATERIALS", MaterialFields, "NAME='A36' SECOND_NAME='' TYPE='1' E='29000' NU='0.3' RO='0.000284'");
            }
            REXMaterialDBDescription kip = (REXMaterialDBDescription)materials.GetDBList(Material("A36"), "RMAT001", _Dir)[0];
            // RMAT001's E is scaled as 29000 × 6894757.293 and RO by its own factor, while NU, a
            // ratio, stays 0.3. The "Other" copy keeps E at 29000.
            Assert.Equal(29000 * 6894757.293, kip.Characteristics.E, 1);
            Assert.Equal(0.000284 * 271447137.8, kip.Characteristics.RO, 6);
            Assert.Equal(0.3, kip.Characteristics.NU);
            REXMaterialDBDescription pa = (REXMaterialDBDescription)materials.GetDBList(Material("A36"), "Other", _Dir)[0];
            Assert.Equal(29000, pa.Characteristics.E);

            string bolts = Path.Combine(_Dir, "Bolts.mdb");
            // Bolts.mdb holds a Descriptions table that gives each converted column its unit by
            // table and field name.
            File.WriteAllText(bolts, "<Database>"
                + "<Table name='Materials'><Field name='Symbol' type='string'/><Field name='TensRes' type='double'/><Row Symbol='8.8' TensRes='800'/></Table>"
                + "<Table name='Bolts'><Field name='Symbol' type='string'/><Field name='Diameter' type='double'/><Field name='SectionEff' type='double'/><Row Symbol='M20' Diameter='20' SectionEff='245'/></Table>"
                + "<Table name='Descriptions'><Field name='Table' type='string'/><Field name='Field' type='string'/><Field name='Unit' type='string'/>"
                + "<Row Table='Materials' Field='TensRes' Unit='MPa'/><Row Table='Bolts' Field='Diameter' Unit='mm'/><Row Table='Bolts' Field='SectionEff' Unit='mm'/></Table></Database>");
            // ADO is selected before reading so that the .mdb file is the one opened.
            _Settings.SetTempDBAccess(EDBAccess.ADO);
            REXFamilyType_BoltClass grade = new REXFamilyType_BoltClass();
            grade.Parameters.Symbol = "8.8";
            REXBoltClassDescription found = (REXBoltClassDescription)new REXBoltClassFactory(_Settings).GetDBList(grade, "Bolts", _Dir)[0];
            // TensRes of 800 MPa becomes 8e8.
            Assert.Equal(8e8, found.TensRes, 1);
            REXFamilyType_Bolt bolt = new REXFamilyType_Bolt();
            bolt.Parameters.Symbol = "M20";
            REXBoltDescription m20 = (REXBoltDescription)new REXBoltFactory(_Settings).GetDBList(bolt, "Bolts", _Dir)[0];
            // Diameter 20 mm becomes 0.020, while SectionEff's 245 is scaled by 1e-6 to 245e-6.
            Assert.Equal(0.020, m20.Diameter, 9);
            Assert.Equal(245e-6, m20.SectionEff, 12);
            // Without a unit table a value stays as it is.
            Assert.Equal(5, new REXBoltFactory(_Settings).GetInterfaceFromBase("Diameter", 5, Path.Combine(_Dir, "none.mdb"), "none", null, null));
        }

        [Fact]
        public void BarNormStressConvertsFromMPaAndMassStaysInKgPerM()
        {
            // WriteNorm is a helper of ConverterJobTests. The bar type factory needs a shape
            // factory built on the same settings.
            ConverterJobTests.WriteNorm(Path.Combine(_Dir, "norm.db"), 12);
            List<REXFamilyType> types = new REXRebarBarTypeFactory(_Settings, new REXRebarShapeFactory(_Settings)).GetAllFamilies(_Dir, "norm", null);
            // The first bar type's yield stress is scaled up to 5e8, and its mass is read without
            // any scaling.
            Assert.Equal(5e8, ((REXFamilyType_RebarBarType)types[0]).Parameters.CharacteristicYieldStress, 1);
            Assert.Equal(1, ((REXFamilyType_RebarBarType)types[0]).Parameters.Mass);
        }

        [Fact]
        public void MultiSearchOffStopsAtTheFirstDatabaseWithAHit()
        {
            foreach (string db in new string[] { "A", "B" })
            {
                WriteDb(Path.Combine(_Dir, db + ".db"), "MATERIALS", MaterialFields, "NAME='S235' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'");
            }
            REXMaterialFactory factory = new REXMaterialFactory(_Settings);
            // With no database name the factory searches the whole directory. MultiSearch starts
            // off, so the search stops at the first database with a match, A.
            List<REXDBDescription> first = factory.GetDBList(Material("S235"), _Dir);
            Assert.Single(first);
            Assert.Equal("A", first[0].DBName);
            _Settings.MultiSearch = true;
            // Turning MultiSearch on collects the match from B as well.
            Assert.Equal(2, factory.GetDBList(Material("S235"), _Dir).Count);
        }

        [Fact]
        public void ValidateDBRejectsNamedDatabasesAndTablesWithoutRequiredColumns()
        {
            string row = "NAME='S235' SECOND_NAME='' TYPE='1' E='1' NU='0.3' RO='1'";
            WriteDb(Path.Combine(_Dir, "PNBETMAT.db"), "MATERIALS", MaterialFields, row);
            WriteDb(Path.Combine(_Dir, "NoNu.db"), "MATERIALS", "NAME:string SECOND_NAME:string E:double", "NAME='S235' SECOND_NAME='' E='1'");
            WriteDb(Path.Combine(_Dir, "Good.db"), "MATERIALS", MaterialFields, row);
            REXMaterialFactory factory = new REXMaterialFactory(_Settings);
            // PNBETMAT is refused by its name even though its table is complete, and NoNu is
            // refused for lacking required columns. Only Good yields a family.
            Assert.Empty(factory.GetAllFamilies(_Dir, "PNBETMAT", null));
            Assert.Empty(factory.GetAllFamilies(_Dir, "NoNu", null));
            Assert.Single(factory.GetAllFamilies(_Dir, "Good", null));
        }

        [Fact]
        public void AliasesResolveThroughTheGlobalMapAndTheLoadedUserMap()
        {
            // A GUID-based name keeps this database from clashing with anything already in the
            // user database directory, and the finally block deletes it.
            string db = "T" + Guid.NewGuid().ToString("N");
            string path = Path.Combine(_Settings.GetUserDatabaseDirectory(), db + ".db");
            Directory.CreateDirectory(_Settings.GetUserDatabaseDirectory());
            WriteDb(path, "MATERIALS", MaterialFields, "NAME='S275' SECOND_NAME='" + db + " steel' TYPE='1' E='1' NU='0.3' RO='1'");
            try
            {
                REXMaterialFactory factory = new REXMaterialFactory(_Settings);
                string dbName;
                // The row's SECOND_NAME acts as an alias: it resolves to NAME S275 and reports its
                // source database through dbName.
                Assert.Equal("S275", _Settings.GetTypeForAlias(db + " steel", ECategoryType.MATERIAL, out dbName));
                Assert.Equal(db, dbName);

                string userMap = Path.Combine(_Dir, "user.xml");
                REXFamilyType_Material target = Material("S355");
                target.Parameters.DBName = "EN";
                factory.SetMapElement(true, Material("My steel"), target);
                // Saving, resetting and reloading shows the mapping comes back only through the
                // saved file. After the reset the lookup finds nothing; after LoadUser it returns
                // S355 from EN, marked as mapped.
                _Settings.SaveUser(userMap);
                _Settings.ResetUserMap();
                Assert.Null(factory.GetMapElement(Material("My steel")));
                _Settings.LoadUser(userMap);
                REXFamilyType_Material mapped = (REXFamilyType_Material)factory.GetMapElement(Material("My steel"));
                Assert.Equal("S355", mapped.Parameters.NAME);
                Assert.Equal("EN", mapped.Parameters.DBName);
                Assert.True(mapped.Mapped);
                _Settings.ResetUserMap();
                // Once the user map is cleared, an unknown alias gives an empty string rather than
                // null.
                Assert.Equal("", _Settings.GetTypeForAlias("My steel", ECategoryType.MATERIAL));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DefaultFamilyTakesTheFieldDefaultsOfItsMaterial()
        {
            REXMaterialFactory factory = new REXMaterialFactory(_Settings);
            // Defaults come from the material kind: concrete gets E 3.3e10 and NU 0.2 and takes
            // the passed name, while generic gets E 2.1e11.
            REXFamilyType_Material concrete = (REXFamilyType_Material)factory.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.CONCRETE, "C");
            Assert.Equal(3.3e10, concrete.Parameters.Characteristics.E);
            Assert.Equal(0.2, concrete.Parameters.Characteristics.NU);
            Assert.Equal("C", concrete.Parameters.NAME);
            REXFamilyType_Material generic = (REXFamilyType_Material)factory.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.GENERIC, "");
            Assert.Equal(2.1e11, generic.Parameters.Characteristics.E);

            // The steel section default has b 0.3. After its material is set to UNKNOWN it no
            // longer reports a material dependence.
            REXFamilyType_ParamSection section = (REXFamilyType_ParamSection)new REXParamSectionFactory(_Settings).GetFamilyDefault(EElementType.UNKNOWN, EMaterial.STEEL, "");
            Assert.Equal(0.3, section.Parameters.Dimensions.b);
            section.Material = EMaterial.UNKNOWN;
            Assert.False(section.GetMaterialDependence());
        }
    }
}
