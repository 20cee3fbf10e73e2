/*
 * Handles bolt class entries, bound through the shared bolt base to the "Materials" table under
 * the BOLT_CLASS category. It creates REXFamilyType_BoltClass families and REXBoltClassDescription
 * descriptions, and identifies an entry by its Symbol field alone. CompareRows matches a
 * description to a row by that symbol, and FillDBObjectCollection adds the same symbol as an
 * equality criterion. Reading rows into descriptions and converting units are left to the base
 * class.
 */
using System.Collections.Generic;
using REX.Common.ADO;
using REX.ContentGenerator;
using REX.ContentGenerator.Families;
using IDbRootLib;
using System.Windows.Forms;
using REX.ContentGenerator.Sections;

namespace REX.ContentGenerator.Converters
{
    internal class REXBoltClassFactory : REXBoltCommonFactory
    {
        //Constructors
        public REXBoltClassFactory(RexConversionSettings Settings)
            : base(Settings, "Materials", ECategoryType.BOLT_CLASS)
        {
        }

        /// <summary>
        /// CreateNewREXFamily and GetNewFamily each build a fresh, empty REXFamilyType_BoltClass;
        /// neither copies data from anywhere.
        /// </summary>
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_BoltClass();
        }
        public override REXDBDescription GetNewDescription()
        {
            return new REXBoltClassDescription();
        }
        public override REXFamilyType GetNewFamily()
        {
            return new REXFamilyType_BoltClass();
        }
        public override bool CompareRows(bool certified, REXDescription ft, IDbTableRow row, DbDatabase db, Dictionary<string, int> ColumnDict)
        {
            REXBoltClassDescription desc = ft as REXBoltClassDescription;
            // GetIndexOfColumn finds the Symbol column's position, using ColumnDict, before the
            // field is read by index. The value is compared as text with ordinal equality, so
            // "M12" matches only "M12", not "m12".
            string symbol = row.FieldByIndex(GetIndexOfColumn(db, "Symbol", ColumnDict)).Value.ToString();
            return desc.Symbol == symbol;
        }
        public override REXDBDescription GetNewDescription(string dir, string dbName, DTableDataObjectCollection dtdoc)
        {
            return new REXBoltClassDescription(dir, dbName, dtdoc);
        }
        /// <summary>
        /// ok stays false and the collection untouched unless the description casts to
        /// REXBoltClassDescription and has a symbol.
        /// </summary>
        public override void FillDBObjectCollection(bool certified, REXDescription desc, DTableDataObjectCollection dtdoc, out bool ok)
        {
            REXBoltClassDescription boltClass = desc as REXBoltClassDescription;
            ok = false;
            if (boltClass == null || string.IsNullOrEmpty(boltClass.Symbol))
            {
                return;
            }
            ok = true;
            // The symbol goes under the Symbol column with an equality comparer as its match rule.
            dtdoc.AddItem2Collection(boltClass.Symbol, "Symbol", false, DataTypesComparer.NewEqual(), "");
        }
        /// <summary>
        /// Both FillFamilyTypeProperties overloads are empty, so nothing is copied from a
        /// collection or a row into the family here.
        /// </summary>
        public override void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName)
        {
        }
        public override void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName)
        {
        }
    }
}
