// Framework replacement (stubs/): stands in for the maker's REX.Common.ADO column value. One column
// of a row, or one condition of a filter.
using System;
using System.Globalization;

namespace REX.Common.ADO
{
    public class DTableDataObject
    {
        public string column;
        public object data;
        private bool _Negate;
        private DataTypesComparer _Comparer;

        public DTableDataObject(object data, string column, bool negate, DataTypesComparer comparer)
        {
            this.data = data;
            this.column = column;
            _Negate = negate;
            _Comparer = comparer;
        }

        public int GetInt()
        {
            return Convert.ToInt32(data, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As a filter condition: whether a row's value of this column passes.
        /// </summary>
        public bool Matches(object value)
        {
            return _Comparer.Compare(value, data) != _Negate;
        }
    }
}
