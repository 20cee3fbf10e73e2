/*
 * Describes a material as a database entry made of two nested parts: a REXMaterialCharacteristics
 * block of doubles and a REXMaterialProperties block holding the name. NAME forwards to the
 * properties part. GetName, the identity parameters and the identity composite all key the
 * material on that name together with DBName. The constructors build both parts from one source,
 * while CompareTo requires the base, the type and both parts to match.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXMaterialDBDescription : REXDBDescription
    {
        private REXMaterialCharacteristics _Characteristics;
        private REXMaterialProperties _Description;

        public REXMaterialProperties Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        public REXMaterialCharacteristics Characteristics
        {
            get
            {
                return _Characteristics;
            }
            set
            {
                _Characteristics = value;
            }
        }

        /// <summary>
        /// The getter returns an empty string when the properties part is null, and the setter then
        /// does nothing, so the assignment is lost.
        /// </summary>
        public string NAME
        {
            get
            {
                if (_Description != null)
                {
                    return _Description.NAME;
                }
                return "";
            }
            set
            {
                if (_Description != null)
                {
                    _Description.NAME = value;
                }
            }
        }

        /// <summary>
        /// Creates both parts so that NAME, CompareTo and FillDBParams have objects to read.
        /// </summary>
        public REXMaterialDBDescription()
        {
            Characteristics = new REXMaterialCharacteristics();
            Description = new REXMaterialProperties();
        }

        /// <summary>
        /// Creates neither part itself, unlike the other constructors.
        /// </summary>
        protected REXMaterialDBDescription(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Like the parameterless constructor, but it also passes the database name to the base.
        /// </summary>
        public REXMaterialDBDescription(string dbName)
            : base(dbName)
        {
            Characteristics = new REXMaterialCharacteristics();
            Description = new REXMaterialProperties();
        }


        /// <summary>
        /// Does not call the base copy constructor. It copies only DBName and Directory on the base
        /// side and builds fresh parts through their own copy constructors, so the copy shares no
        /// part object with pattern.
        /// </summary>
        public REXMaterialDBDescription(REXMaterialDBDescription pattern)
        {
            DBName = pattern.DBName;
            Directory = pattern.Directory;
            Characteristics = new REXMaterialCharacteristics(pattern.Characteristics);
            Description = new REXMaterialProperties(pattern.Description);
        }


        /// <summary>
        /// Both parts are built from the same collection, and DBName and Directory come from the
        /// arguments.
        /// </summary>
        public REXMaterialDBDescription(string dir, string dbname, DTableDataObjectCollection col)
        {
            DBName = dbname;
            Directory = dir;
            Characteristics = new REXMaterialCharacteristics(col);
            Description = new REXMaterialProperties(col);
        }

        /// <summary>
        /// Same shape as the collection constructor, with a single DataRow feeding both parts.
        /// </summary>
        public REXMaterialDBDescription(string dir, string dbname, DataRow row)
        {
            DBName = dbname;
            Directory = dir;
            Characteristics = new REXMaterialCharacteristics(row);
            Description = new REXMaterialProperties(row);
        }

        internal REXMaterialDBDescription(string dir, string dbname, REXDBParams row)
        {
            DBName = dbname;
            Directory = dir;
            Characteristics = new REXMaterialCharacteristics(row);
            Description = new REXMaterialProperties(row);
        }

        /// <summary>
        /// Checks the base first, then the type, then Characteristics, then Description. Any
        /// mismatch returns 1, and only a full match returns 0. Because base.CompareTo runs before
        /// the type test, it receives obj of any type.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (base.CompareTo(obj) != 0)
            {
                return 1;
            }
            REXMaterialDBDescription desc = (obj as REXMaterialDBDescription);
            if (desc == null)
            {
                return 1;
            }

            if (Characteristics.CompareTo(desc.Characteristics) != 0)
            {
                return 1;
            }

            if (Description.CompareTo(desc.Description) != 0)
            {
                return 1;
            }
            return 0;
        }

        public override Object Clone()
        {
            return new REXMaterialDBDescription(this);
        }

        public override string GetName()
        {
            return NAME;
        }

        internal override REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            REXDBParams res = new REXDBParams();
            FillDBParams(res, identity, characteristic);

            return res;
        }

        /// <summary>
        /// Identity writes db and NAME. Characteristic delegates to the characteristics part with
        /// the same flags. No field of the properties part other than NAME is written here, and the
        /// base is not called.
        /// </summary>
        internal override void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            if (identity)
            {
                dbdesc.SetParam("db", DBName);
                dbdesc.SetParam("NAME", NAME);
            }
            if (characteristic)
            {
                Characteristics.FillDBParams(dbdesc, identity, characteristic);
            }
        }

        /// <summary>
        /// Appends the two nested parts by name after the base names, for the given Version.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> l = base.GetPropertyStringList(Version);
            l.Add("Characteristics");
            l.Add("Description");
            return l;
        }


        /// <summary>
        /// Builds an Alias level named by the material name, with the database name as its db
        /// attribute; FillIdentityComposite reads those two values back.
        /// </summary>
        internal override CompositeLevel GetIdentityComposite()
        {
            CompositeLevel comp = new CompositeLevel(null, "Alias", Description.NAME);
            comp.AddAttribute("db", DBName);
            return comp;
        }

        /// <summary>
        /// Writes the level name straight into the properties part, bypassing the null check in
        /// NAME. A missing db attribute leaves DBName as it was.
        /// </summary>
        internal override void FillIdentityComposite(CompositeLevel cl)
        {
            Description.NAME = cl.name;
            Object d = cl.GetAttribute("db"); 
            if (d != null)
            {
                DBName = d.ToString();
            }
        }
    }
}
