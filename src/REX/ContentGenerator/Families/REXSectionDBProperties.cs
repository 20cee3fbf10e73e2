/*
 * Holds the name, host name and three numeric key values of one steel profile row. The copy,
 * serialization and ADO constructors all hand their source to the base class and set no field
 * here. GetPropertyStringList names these five properties to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using REX.Common.ADO;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Name and the three key values of a steel profile row: DIM1 is the area, DIM2 and DIM3 the
    /// second moments about X and Y.
    /// </summary>
    [Serializable()]
    public class REXSectionDBProperties : REXDescription
    {
        /// <summary>
        /// The names start empty rather than null, so a new instance has usable strings before any
        /// row is read.
        /// </summary>
        private string _NAME = "";
        private string _NAME_REVIT = "";
        private double _DIM1;
        private double _DIM2;
        private double _DIM3;

        public string NAME
        {
            get { return _NAME; }
            set { _NAME = value; }
        }
        public string NAME_REVIT
        {
            get { return _NAME_REVIT; }
            set { _NAME_REVIT = value; }
        }
        public double DIM1
        {
            get { return _DIM1; }
            set { _DIM1 = value; }
        }
        public double DIM2
        {
            get { return _DIM2; }
            set { _DIM2 = value; }
        }
        public double DIM3
        {
            get { return _DIM3; }
            set { _DIM3 = value; }
        }

        public REXSectionDBProperties()
        {
        }

        protected REXSectionDBProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public REXSectionDBProperties(REXSectionDBProperties pattern)
            : base(pattern)
        {
        }

        /// <summary>
        /// Values are filled from the ADO row by the base constructor, not here.
        /// </summary>
        public REXSectionDBProperties(DTableDataObjectCollection col)
            : base(col)
        {
        }

        protected override List<string> GetPropertyStringList(long Version)
        {
            // Version is ignored. Every version gets the same five names in declaration order, and
            // base.GetPropertyStringList is not called, so no base names are added.
            return new List<string>() { "NAME", "NAME_REVIT", "DIM1", "DIM2", "DIM3" };
        }

        public override Object Clone()
        {
            // Cloning goes through the copy constructor, so it copies exactly what the base copy
            // constructor copies.
            return new REXSectionDBProperties(this);
        }
    }
}
