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
    }
}
