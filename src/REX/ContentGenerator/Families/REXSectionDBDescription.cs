using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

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
