using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using REX.Common.ADO;
using REX.ContentGenerator.Extensions;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Base of every description: a property bag driven by GetPropertyStringList. That list is the
    /// single source of truth for enumeration, copy, comparison, loading from a database row or
    /// parameters, database parameters and serialization.
    /// </summary>
    [Serializable()]
    public abstract class REXDescription : ISerializable, ICloneable, IComparable, IEnumerable
    {
        /// <summary>
        /// Version written into serialized data. Subclasses list more properties from higher
        /// versions on.
        /// </summary>
        protected const long CurrentVersion = 5;

        #region constructors

        public REXDescription()
        {
        }

        /// <summary>
        /// Restores the properties listed for the version stored in the data.
        /// </summary>
        protected REXDescription(SerializationInfo info, StreamingContext context)
        {
            foreach (PropertyInfo pi in GetProperties(info.GetInt64("Version")))
            {
                pi.SetValue(this, info.GetValue(pi.Name, pi.PropertyType), null);
            }
        }

        /// <summary>
        /// Copies every listed property; nested descriptions are cloned, not shared.
        /// </summary>
        public REXDescription(REXDescription pattern)
        {
            foreach (PropertyInfo pi in this)
            {
                object val = pi.GetValue(pattern, null);
                REXDescription part = val as REXDescription;
                pi.SetValue(this, part != null ? part.Clone() : val, null);
            }
        }

        /// <summary>
        /// Loads each listed property from the column of the same name.
        /// </summary>
        public REXDescription(DTableDataObjectCollection col)
        {
            foreach (PropertyInfo pi in this)
            {
                DTableDataObject obj = col.GetObject(pi.Name);
                if (obj != null)
                {
                    SetValue(pi.Name, obj.data);
                }
            }
        }

        public REXDescription(DataRow row)
        {
            foreach (PropertyInfo pi in this)
            {
                if (row.Table.Columns.Contains(pi.Name))
                {
                    SetValue(pi.Name, row[pi.Name]);
                }
            }
        }

        internal REXDescription(REXDBParams dbdesc)
        {
            foreach (PropertyInfo pi in this)
            {
                object val = dbdesc.GetObject(pi.Name);
                if (val != null)
                {
                    SetValue(pi.Name, val);
                }
            }
        }

        #endregion
        #region property list

        /// <summary>
        /// The names of the persisted properties. The base list is empty and new on every call, so
        /// subclasses may append to it.
        /// </summary>
        protected virtual List<string> GetPropertyStringList(long Version)
        {
            return new List<string>();
        }

        /// <summary>
        /// The listed properties that exist, in list order. A name without a property is skipped.
        /// </summary>
        private List<PropertyInfo> GetProperties(long version)
        {
            List<PropertyInfo> res = new List<PropertyInfo>();
            foreach (string name in GetPropertyStringList(version))
            {
                PropertyInfo pi = GetType().GetProperty(name);
                if (pi != null)
                {
                    res.Add(pi);
                }
            }
            return res;
        }

        private PropertyInfo GetListedProperty(string propertyName)
        {
            return GetProperties(CurrentVersion).Find(pi => pi.Name == propertyName);
        }

        /// <summary>
        /// Yields the PropertyInfo of each listed property.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return GetProperties(CurrentVersion).GetEnumerator();
        }

        #endregion
        #region values

        /// <summary>
        /// The value of a listed property, or null for any other name.
        /// </summary>
        public object GetValue(string propertyName)
        {
            PropertyInfo pi = GetListedProperty(propertyName);
            return pi != null ? pi.GetValue(this, null) : null;
        }

        /// <summary>
        /// Converts the value to the property's type and sets it. Returns false, changing nothing,
        /// when the name is not listed. A null or DBNull value leaves a number or flag unchanged.
        /// </summary>
        public bool SetValue(string propertyName, object value)
        {
            PropertyInfo pi = GetListedProperty(propertyName);
            if (pi == null)
            {
                return false;
            }
            if (value is DBNull)
            {
                value = null;
            }
            if (value != null || !pi.PropertyType.IsValueType)
            {
                pi.SetValue(this, value.ConvertTo(pi.PropertyType), null);
            }
            return true;
        }

        /// <summary>
        /// 0 when both values of the property are equal. Doubles are equal within a relative
        /// tolerance, nested descriptions by their CompareTo.
        /// </summary>
        public int CompareProperty(string propertyName, REXDescription other)
        {
            object val1 = GetValue(propertyName);
            object val2 = other != null ? other.GetValue(propertyName) : null;
            if (val1 == null || val2 == null)
            {
                return (val1 == null && val2 == null) ? 0 : 1;
            }
            if (val1 is double && val2 is double)
            {
                double d1 = (double)val1, d2 = (double)val2;
                double tolerance = 1e-9 * Math.Max(1.0, Math.Max(Math.Abs(d1), Math.Abs(d2)));
                return Math.Abs(d1 - d2) <= tolerance ? 0 : d1.CompareTo(d2);
            }
            IComparable comparable = val1 as IComparable;
            if (comparable != null && val1.GetType() == val2.GetType())
            {
                return comparable.CompareTo(val2);
            }
            return val1.Equals(val2) ? 0 : 1;
        }

        /// <summary>
        /// Multiplies every listed double value by ratio, as when a length changes its unit.
        /// </summary>
        public void RecalculateParameters(double ratio)
        {
            foreach (PropertyInfo pi in this)
            {
                if (pi.PropertyType == typeof(double))
                {
                    pi.SetValue(this, (double)pi.GetValue(this, null) * ratio, null);
                }
            }
        }

        #endregion
        #region interfaces

        public abstract object Clone();

        /// <summary>
        /// 0 when every listed property equals the other's; otherwise the first difference.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            REXDescription other = obj as REXDescription;
            if (other == null)
            {
                return 1;
            }
            foreach (PropertyInfo pi in this)
            {
                int res = CompareProperty(pi.Name, other);
                if (res != 0)
                {
                    return res;
                }
            }
            return 0;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Version", CurrentVersion);
            foreach (PropertyInfo pi in this)
            {
                info.AddValue(pi.Name, pi.GetValue(this, null), pi.PropertyType);
            }
        }

        #endregion
        #region database parameters

        internal virtual REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            REXDBParams res = new REXDBParams();
            FillDBParams(res, identity, characteristic);
            return res;
        }

        /// <summary>
        /// The base writes no identity; as characteristic values it writes every listed property
        /// that is not a nested description, under its own name.
        /// </summary>
        internal virtual void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            if (characteristic)
            {
                foreach (PropertyInfo pi in this)
                {
                    object val = pi.GetValue(this, null);
                    if (!(val is REXDescription))
                    {
                        dbdesc.SetParam(pi.Name, val);
                    }
                }
            }
        }

        #endregion
    }
}
