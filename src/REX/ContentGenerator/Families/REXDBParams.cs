using System.Globalization;
using REX.Common.ADO;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Database parameters of a description: key to value, one value per key.
    /// </summary>
    internal class REXDBParams
    {
        private DTableDataObjectCollection _ParamsCollection = new DTableDataObjectCollection();

        public REXDBParams()
        {
        }

        /// <summary>
        /// A key that is set again keeps only the new value.
        /// </summary>
        public void SetParam(string key, object value)
        {
            _ParamsCollection.DataList.RemoveAll(o => o.column == key);
            _ParamsCollection.AddItem2Collection(value, key, false, DataTypesComparer.NewEqual(), "");
        }

        /// <summary>
        /// The value of the key, or null when it is not set.
        /// </summary>
        public object GetObject(string key)
        {
            DTableDataObject obj = _ParamsCollection.GetObject(key);
            return obj != null ? obj.data : null;
        }

        /// <summary>
        /// The value as text, or "" when the key is not set.
        /// </summary>
        public string GetString(string key)
        {
            object val = GetObject(key);
            return val != null ? val.ToString() : "";
        }

        /// <summary>
        /// False, with "", when the key is not set.
        /// </summary>
        public bool GetString(string key, out string value)
        {
            value = GetString(key);
            return GetObject(key) != null;
        }

        /// <summary>
        /// False, with 0, when the key is not set or its value is not a whole number.
        /// </summary>
        public bool GetInt(string key, out int value)
        {
            value = 0;
            object val = GetObject(key);
            return val != null && int.TryParse(System.Convert.ToString(val, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Adds the column's value as SetParam does.
        /// </summary>
        public void AddParam(DTableDataObject param)
        {
            SetParam(param.column, param.data);
        }

        public DTableDataObjectCollection ParamsCollection
        {
            get { return _ParamsCollection; }
        }
    }
}
