// Framework replacement (stubs/): stands in for the maker's REX.Common.ADO column collection. It
// holds a row's values by column, or the conditions of a query that the factories fill.
using System.Collections.Generic;
using System.Data;

namespace REX.Common.ADO
{
    public class DTableDataObjectCollection
    {
        public List<DTableDataObject> DataList = new List<DTableDataObject>();

        public DTableDataObjectCollection()
        {
        }

        /// <summary>
        /// The values of one row, by column name.
        /// </summary>
        public DTableDataObjectCollection(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                AddItem2Collection(row[column], column.ColumnName, false, DataTypesComparer.NewEqual(), "");
            }
        }

        /// <summary>
        /// Adds a value of a column. The table argument names another table of the query and is
        /// empty for the queried one.
        /// </summary>
        public void AddItem2Collection(object data, string column, bool negate, DataTypesComparer comparer, string table)
        {
            DataList.Add(new DTableDataObject(data, column, negate, comparer));
        }

        /// <summary>
        /// The first object of the column, or null.
        /// </summary>
        public DTableDataObject GetObject(string column)
        {
            return DataList.Find(o => o.column == column);
        }

        /// <summary>
        /// As a query: whether the row passes every condition.
        /// </summary>
        public bool Matches(DataRow row)
        {
            return DataList.TrueForAll(o => row.Table.Columns.Contains(o.column) && o.Matches(row[o.column]));
        }
    }
}
