// Framework replacement (stubs/): stands in for the maker's REX.Common view of a catalogue bar's
// attributes.
using System.Collections.Generic;

namespace REX.Common.DbShape.InvokeProxy
{
    /// <summary>
    /// A bar's attributes by name, each a list of records. A live view of the engine's data.
    /// </summary>
    public class RbctData
    {
        private Dictionary<string, List<Dictionary<string, object>>> _Attributes;

        internal RbctData(Dictionary<string, List<Dictionary<string, object>>> attributes)
        {
            _Attributes = attributes;
        }

        public int GetAttributeNumber(string att)
        {
            List<Dictionary<string, object>> records;
            return _Attributes.TryGetValue(att, out records) ? records.Count : 0;
        }

        /// <summary>
        /// Gives the attribute that many new, empty records.
        /// </summary>
        public void SetAttributeNumber(string att, short count)
        {
            List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
            for (int i = 0; i < count; i++)
            {
                records.Add(new Dictionary<string, object>());
            }
            _Attributes[att] = records;
        }

        /// <summary>
        /// Record index of the attribute; index -1 is its single record, made when missing.
        /// </summary>
        public RbctAttribute GetAttribute(string att, short index = -1)
        {
            List<Dictionary<string, object>> records;
            if (!_Attributes.TryGetValue(att, out records))
            {
                records = new List<Dictionary<string, object>>();
                _Attributes[att] = records;
            }
            if (index < 0 && records.Count == 0)
            {
                records.Add(new Dictionary<string, object>());
            }
            return new RbctAttribute(records[index < 0 ? 0 : index]);
        }
    }
}
