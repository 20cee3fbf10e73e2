/*
 * Describes a rebar shape stored under a database name. It holds a shape code, a
 * REXRebarShapeDimensions block of doubles, a stirrup flag, and start and end hook angles and
 * orientations, plus internal fields for an original flag and two untyped hook objects. CompareTo
 * and the characteristic database parameters use only the code and the dimensions. GetName joins
 * DBName and Code, and ReverseHookOrient flips both hook orientations.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;
using System.Data.OleDb;
using Autodesk.Revit.DB;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXRebarShapeDescription : REXDBDescription
    {
        private REXRebarShapeDimensions _Dimensions;
        private string _Code;
        private bool _Stirrup;
        private EHookAngles _HookStart;
        private EHookAngles _HookEnd;
        private EHookOrient _HookOrientStart;
        private EHookOrient _HookOrientEnd;
        /// <summary>
        /// Set to false by every constructor except the copy constructor, which carries the
        /// pattern's value over.
        /// </summary>
        internal bool original;
        /// <summary>
        /// Neither hook object is copied by the copy constructor, so a clone starts with both set
        /// to null.
        /// </summary>
        internal Object hookStartObject;
        internal Object hookEndObject;

        public REXRebarShapeDimensions Dimensions
        {
            get
            {
                return _Dimensions;
            }
            set
            {
                _Dimensions = value;
            }
        }

        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }

        public bool Stirrup
        {
            get
            {
                return _Stirrup;
            }
            set
            {
                _Stirrup = value;
            }
        }

        public EHookAngles HookStart
        {
            get
            {
                return _HookStart;
            }
            set
            {
                _HookStart = value;
            }
        }

        public EHookAngles HookEnd
        {
            get
            {
                return _HookEnd;
            }
            set
            {
                _HookEnd = value;
            }
        }

        public EHookOrient HookOrientStart
        {
            get
            {
                return _HookOrientStart;
            }
            set
            {
                _HookOrientStart = value;
            }
        }

        public EHookOrient HookOrientEnd
        {
            get
            {
                return _HookOrientEnd;
            }
            set
            {
                _HookOrientEnd = value;
            }
        }

        public REXRebarShapeDescription()
            : base()
        {
            Dimensions = new REXRebarShapeDimensions();
            original = false;
        }

        /// <summary>
        /// Forces original to false, so a deserialized shape never keeps a true value; Dimensions
        /// is not created here.
        /// </summary>
        protected REXRebarShapeDescription(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            original = false;
        }

        public REXRebarShapeDescription(string dbName)
            : base(dbName)
        {
            Dimensions = new REXRebarShapeDimensions();
            original = false;
        }


        /// <summary>
        /// Skips the base copy constructor and copies each member by hand; Dimensions gets a new
        /// instance built from the pattern's, so the two shapes share no dimensions object.
        /// </summary>
        public REXRebarShapeDescription(REXRebarShapeDescription pattern)
        {
            DBName = pattern.DBName;
            Directory = pattern.Directory;
            Code = pattern.Code;
            Dimensions = new REXRebarShapeDimensions(pattern.Dimensions);
            HookEnd = pattern.HookEnd;
            HookStart = pattern.HookStart;
            HookOrientStart = pattern.HookOrientStart;
            HookOrientEnd = pattern.HookOrientEnd;
            Stirrup = pattern.Stirrup;
            original = pattern.original;
        }

        /// <summary>
        /// Joins with a single space: DBName Shapes and Code 00 give Shapes 00. A null part
        /// contributes an empty string.
        /// </summary>
        public override string GetName()
        {
            return DBName + " " + Code;
        }

        /// <summary>
        /// Each end flips independently: right becomes left, and every other value becomes right.
        /// </summary>
        public void ReverseHookOrient()
        {
            if (HookOrientStart == EHookOrient.right)
            {
                HookOrientStart = EHookOrient.left;
            }
            else
            {
                HookOrientStart = EHookOrient.right;
            }
            if (HookOrientEnd == EHookOrient.right)
            {
                HookOrientEnd = EHookOrient.left;
            }
            else
            {
                HookOrientEnd = EHookOrient.right;
            }
        }

        /// <summary>
        /// Only Code and the dimensions decide equality; hooks, Stirrup and DBName are ignored.
        /// string.Compare treats two null codes as equal, and any difference returns 1.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXRebarShapeDescription pattern = obj as REXRebarShapeDescription;
            if (pattern == null)
            {
                return 1;
            }


            if (string.Compare(Code, pattern.Code) != 0)
            {
                return 1;
            }

            if (_Dimensions.CompareTo(pattern._Dimensions) != 0)
            {
                return 1;
            }

            return 0;
        }

        public override Object Clone()
        {
            return new REXRebarShapeDescription(this);
        }

        internal override REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            REXDBParams res = new REXDBParams();
            FillDBParams(res, identity, characteristic);

            return res;
        }

        /// <summary>
        /// Identity writes db and Code. Characteristic asks the dimensions block for its values
        /// with identity forced to false, whatever the caller passed.
        /// </summary>
        internal override void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            if (identity)
            {
                dbdesc.SetParam("db", DBName);
                dbdesc.SetParam("Code", Code);
            }
            if (characteristic)
            {
                Dimensions.FillDBParams(dbdesc, false, true);
            }
        }

        /// <summary>
        /// Adds Dimensions, Code and Stirrup after the base names; the four hook properties are not
        /// in the list.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> l = base.GetPropertyStringList(Version);
            l.Add("Dimensions");
            l.Add("Code");
            l.Add("Stirrup");
            return l;
        }
    }
}
