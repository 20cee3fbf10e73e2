using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// A description that is an entry of a database: it knows the database name and directory it
    /// came from. GetDBList returns these.
    /// </summary>
    [Serializable()]
    public abstract class REXDBDescription : REXDescription
    {
        private string _DBName;
        private string _Directory;

        public string DBName
        {
            get { return _DBName; }
            set { _DBName = value; }
        }

        public string Directory
        {
            get { return _Directory; }
            set { _Directory = value; }
        }

        #region constructors

        public REXDBDescription()
        {
        }

        public REXDBDescription(string dbName)
        {
            _DBName = dbName;
        }

        public REXDBDescription(REXDBDescription pattern)
            : base(pattern)
        {
        }

        public REXDBDescription(DTableDataObjectCollection col)
            : base(col)
        {
        }

        protected REXDBDescription(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
        #region functions

        /// <summary>
        /// The base entries, DBName and Directory, come first in every database description.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> list = base.GetPropertyStringList(Version);
            list.Add("DBName");
            list.Add("Directory");
            return list;
        }

        /// <summary>
        /// The name of the entry; without a name of its own, an entry is named by its database.
        /// </summary>
        public virtual string GetName()
        {
            return DBName;
        }

        /// <summary>
        /// The entry as an alias map node: its name, with the database as attribute "db".
        /// </summary>
        internal virtual CompositeLevel GetIdentityComposite()
        {
            CompositeLevel comp = new CompositeLevel(null, "Alias", GetName());
            comp.AddAttribute("db", DBName);
            return comp;
        }

        internal virtual void FillIdentityComposite(CompositeLevel cl)
        {
            Object d = cl.GetAttribute("db");
            if (d != null)
            {
                DBName = d.ToString();
            }
        }

        #endregion
    }
}
