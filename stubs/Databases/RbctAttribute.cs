// Framework replacement (stubs/): stands in for the maker's REX.Common record of a catalogue bar's
// attribute.
using System;
using System.Collections.Generic;

namespace REX.Common.DbShape.InvokeProxy
{
    /// <summary>
    /// One record: parameter values by name. Each parameter holds one value, so the index (-1 in
    /// every call) is not used. A parameter never set reads as 0, "" or a zero point.
    /// </summary>
    public class RbctAttribute
    {
        private Dictionary<string, object> _Values;

        internal RbctAttribute(Dictionary<string, object> values)
        {
            _Values = values;
        }

        public void SetDoubleValue(string par, double value, short index = -1)
        {
            _Values[par] = value;
        }

        public void SetLongValue(string par, int value, short index = -1)
        {
            _Values[par] = value;
        }

        public void SetPoint3dValue(string par, double[] value, short index = -1)
        {
            _Values[par] = new double[] { value[0], value[1], value[2] };
        }

        public string GetStringValue(string par, short index = -1)
        {
            object value;
            return _Values.TryGetValue(par, out value) ? Convert.ToString(value) : "";
        }

        public double GetDoubleValue(string par, short index = -1)
        {
            object value;
            return _Values.TryGetValue(par, out value) ? Convert.ToDouble(value) : 0.0;
        }

        public int GetLongValue(string par, short index = -1)
        {
            object value;
            return _Values.TryGetValue(par, out value) ? Convert.ToInt32(value) : 0;
        }

        /// <summary>
        /// A double[3].
        /// </summary>
        public object GetPoint3dValue(string par, short index = -1)
        {
            object value;
            return _Values.TryGetValue(par, out value) ? value : new double[3];
        }

        /// <summary>
        /// A double[3, 4].
        /// </summary>
        public object GetMatrix3dValue(string par, short index = -1)
        {
            object value;
            return _Values.TryGetValue(par, out value) ? value : new double[3, 4];
        }
    }
}
