/*
 * Handles bolts, bound to the "Bolts" table under the BOLT category, and reuses the shared bolt
 * base for reading rows and converting units. It creates REXFamilyType_Bolt families and
 * REXBoltDescription descriptions, and identifies a bolt by its Symbol field. After the base fills
 * a description from a row, ValidateDescription fills in a missing head diagonal or head height
 * from the diameter.
 */
using System.Collections.Generic;
using REX.Common.ADO;
using REX.ContentGenerator;
using REX.ContentGenerator.Families;
using IDbRootLib;
using System.Windows.Forms;
using REX.ContentGenerator.Sections;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Converters
{
    internal class REXBoltFactory : REXBoltCommonFactory
    {
        //Constructors
        public REXBoltFactory(RexConversionSettings Settings)
            : base(Settings, "Bolts", ECategoryType.BOLT)
        {
        }
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_Bolt();
        }
        /// <summary>
        /// Called at the end of the base FillDBDescription, after unit recalculation, so the
        /// defaults are computed in whatever units the description holds at that point. A value
        /// below REXGeometry.EpsilonLength counts as missing, and a description of any other type
        /// is left alone.
        /// </summary>
        public override void ValidateDescription(REXDBDescription desc)
        {
            REXBoltDescription bolt = desc as REXBoltDescription;
            if (bolt != null)
            {
                if (bolt.HeadDiag < REXGeometry.EpsilonLength)
                {
                    // The default head diagonal is 1.5 times the diameter, so a diameter of 20
                    // gives 30.
                    bolt.HeadDiag = 1.5 * bolt.Diameter;
                }
                if (bolt.HeadHeight < REXGeometry.EpsilonLength)
                {
                    // The default head height is 0.6 times the diameter, so a diameter of 20 gives
                    // 12. A zero diameter leaves both values at zero.
                    bolt.HeadHeight = 0.6 * bolt.Diameter;
                }
            }
        }
        public override REXDBDescription GetNewDescription()
        {
            return new REXBoltDescription();
        }
        public override REXFamilyType GetNewFamily()
        {
            return new REXFamilyType_Bolt();
        }
        public override bool CompareRows(bool certified, REXDescription ft, IDbTableRow row, DbDatabase db, Dictionary<string, int> ColumnDict)
        {
            REXBoltDescription desc = ft as REXBoltDescription;
            // Rows match on the exact text of the Symbol column, found through GetIndexOfColumn
            // and ColumnDict.
            string symbol = row.FieldByIndex(GetIndexOfColumn(db, "Symbol", ColumnDict)).Value.ToString();
            return desc.Symbol == symbol;
        }
        public override REXDBDescription GetNewDescription(string dir, string dbName, DTableDataObjectCollection dtdoc)
        {
            return new REXBoltDescription(dir, dbName, dtdoc);
        }
        public override void FillDBObjectCollection(bool certified, REXDescription desc, DTableDataObjectCollection dtdoc, out bool ok)
        {
            REXBoltDescription bolt = desc as REXBoltDescription;
            ok = false;
            // ok tells whether a criterion was added; it stays false, and nothing is added, for
            // another description type or an empty symbol.
            if (bolt == null || string.IsNullOrEmpty(bolt.Symbol))
            {
                return;
            }
            ok = true;
            dtdoc.AddItem2Collection(bolt.Symbol, "Symbol", false, DataTypesComparer.NewEqual(), "");
        }
        public override void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName)
        {
        }
        public override void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName)
        {
        }
    }
}
