using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// One row of a steel profile database. Its identity is NAME plus the database.
    /// </summary>
    [Serializable()]
    public class REXSectionDBDescription : REXDBDescription
    {
        private REXSectionDBProperties _Description;

        public REXSectionDBProperties Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public REXSectionDBDescription()
        {
            Description = new REXSectionDBProperties();
        }

        protected REXSectionDBDescription(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The base copy clones the Description part.
        /// </summary>
        public REXSectionDBDescription(REXSectionDBDescription pattern)
            : base(pattern)
        {
        }

        /// <summary>
        /// An entry read from an ADO row; the values are not converted yet.
        /// </summary>
        public REXSectionDBDescription(string dir, string dbname, DTableDataObjectCollection col)
        {
            DBName = dbname;
            Directory = dir;
            Description = new REXSectionDBProperties(col);
        }

        public override string GetName()
        {
            return Description.NAME;
        }

        internal override void FillIdentityComposite(CompositeLevel cl)
        {
            Description.NAME = cl.name;
            base.FillIdentityComposite(cl);
        }

        public override Object Clone()
        {
            return new REXSectionDBDescription(this);
        }

        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> l = base.GetPropertyStringList(Version);
            l.Add("Description");
            return l;
        }
    }
}
