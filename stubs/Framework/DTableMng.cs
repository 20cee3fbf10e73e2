// Framework replacement (stubs/): stands in for the maker's REX.Common.ADO table reader. It reads
// one table of a catalogue file (the plain format of Databases/CatalogueFile.cs) into DataRows.
using System.Collections.Generic;
using System.Data;
using REX.Common.Databases;

namespace REX.Common.ADO
{
    public class DTableMng
    {
        private string _TableName;
        private string _DbPath;

        public DTableMng(string tableName, string dbPath)
        {
            _TableName = tableName;
            _DbPath = dbPath;
        }

        /// <summary>
        /// Every row of the table; none when the database has no such table.
        /// </summary>
        public List<DataRow> GetObjectsSQL()
        {
            List<DataRow> rows = new List<DataRow>();
            DataTable table = CatalogueFile.Read(_DbPath).Tables[_TableName];
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
