/*
 * Serves content kept in XML files instead of database tables; it is parametrised by the family
 * class to create and a description class. GetAllFamilies builds the file path and loads the file,
 * which it accepts only if the Database element has no category or this factory's category. Each
 * child of Families then becomes a family: the record's name, and each attribute or child element
 * that the settings map for this category, are converted to the field's data type, recalculated
 * from interface to base units with the file's Units element, and stored on the description.
 * Lookups by description reload the file and match families through IsOfSameIdentity, while alias
 * lookups, Close and CreateNewREXFamily do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using REX.Common.ADO;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Sections;
using System.IO;
using System.ComponentModel;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Basic class for all not pure Db-Files
    /// </summary>
    /// <typeparam name="T_REXFamilyType">The type of REXFamilyType</typeparam>
    /// <typeparam name="T_REXDescription">The type of REXDescription</typeparam>
    internal class REXCustomFactory<T_REXFamilyType, T_REXDescription> : REXFamilyFactory where T_REXFamilyType : new() where T_REXDescription : new()
    {
        /// <summary>
        /// Holds the category name that is checked against the file's Database category and used to
        /// look up field parameters in the settings; the base class itself gets
        /// ECategoryType.UNKNOWN.
        /// </summary>
        protected string m_CategoryName;

        public REXCustomFactory(string categoryName, RexConversionSettings settings)
            : base(settings, ECategoryType.UNKNOWN)
        {
            m_CategoryName = categoryName;
        }

        public override REXFamilyType GetFamily(REXDBDescription DBdesc, EElementType el, EMaterial mat)
        {
            // Reads the file again on each call, with no filter. An empty folder or name gives a
            // null list, and then null is returned.
            List<REXFamilyType> fams = this.GetAllFamilies(DBdesc.Directory, DBdesc.DBName, null);
            REXCustomDescription desc = DBdesc as REXCustomDescription;
            return fams != null ? this.GetFamilyOfDescription(fams, desc, this._Settings) : null;
        }

        public override List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter filter, bool forMapping)
        {
            // Returns null when the folder or name is empty, but an empty list when LoadXML
            // rejects the file.
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(dbname))
            {
                return null;
            }
            string filePath = Path.Combine(dir, dbname);

            // Adds the extension only when it is missing. The check is case-sensitive, so "a"
            // becomes "a.xml" while "a.XML" becomes "a.XML.xml".
            if (!filePath.EndsWith(".xml"))
            {
                filePath += ".xml";
            }

            CompositeLevel xml = LoadXML(filePath);
            if (xml != null)
            {
                List<REXFamilyType> fams = this.GetAllFamilies(xml, dbname, dir);
                // Filtering runs after all families are built and removes entries from the same
                // list in place.
                FilterList(fams, filter);
                return fams;
            }
            return new List<REXFamilyType>();
        }
        public override REXFamilyType GetFamilyTemplate(EElementType el, EMaterial mat)
        {
            // The new family is marked certified and given the element type and material; its
            // description keeps whatever values its constructor sets.
            REXFamilyType template = new T_REXFamilyType() as REXFamilyType;
            template.ElementType = el;
            template.Material = mat;
            template.Certified = true;
            return template;
        }

        public override REXFamilyType GetFamilyDefault(EElementType el, EMaterial mat, string type)
        {
            REXFamilyType fam = new T_REXFamilyType() as REXFamilyType;
            fam.ElementType = el;
            fam.Material = mat;
            fam.TypeName = type;
            fam.Certified = true;

            // Each description property that the settings map for this category gets its default
            // string converted to the field's data type, and unmapped properties keep their
            // constructor values. Unlike values read from a file, these defaults are not
            // recalculated for units.
            foreach (var paramInfo in fam.Description)
            {
                var property = paramInfo as System.Reflection.PropertyInfo;
                FieldParams paramDesc = _Settings.GetParamsForField(property.Name, this.m_CategoryName);
                if (paramDesc != null)
                {
                    object val = ConvertValue(paramDesc, paramDesc.defaultString);
                    fam.Description.SetValue(property.Name, val);
                }
            }
            return fam;
        }

        public override List<REXDBDescription> GetDBList(REXFamilyType obj, string dbname, string dir)
        {
            REXDBDescription DBdesc = obj.Description as REXDBDescription;
            List<REXFamilyType> allFams = this.GetAllFamilies(dir, dbname, null);
            REXCustomDescription desc = DBdesc as REXCustomDescription;
            // Passes abortIfOneFound as true, so the list holds at most one description: that of
            // the first family with the same identity.
            return allFams != null ? GetDescriptionsOfDescription(allFams, desc, this._Settings, true) : new List<REXDBDescription>();
        }

        /// <summary>
        /// Runs the single-family lookup for each entry, so the file is loaded once for each family
        /// in obj.
        /// </summary>
        public override List<REXDBDescription> GetDBList(List<REXFamilyType> obj, string dbname, string dir)
        {
            List<REXDBDescription> list = new List<REXDBDescription>();
            foreach (REXFamilyType type in obj)
            {
                List<REXDBDescription> collection = this.GetDBList(type, dbname, dir);
                list.AddRange(collection);
            }
            return list;
        }

        /// <summary>
        /// Custom content has no aliases, so the alias methods report not found and return an empty
        /// type and list, or null families.
        /// </summary>
        public override bool GetAliasName(REXDBDescription DBdesc, out string type, out List<string> alias)
        {
            alias = new List<string>();
            type = "";
            return false;
        }

        public override REXFamilyType GetFamilyOfAlias(EElementType el, string alias, out bool found)
        {
            found = false;
            return null;
        }

        public override List<REXFamilyType> GetFamiliesOfAlias(EElementType el, string alias, out bool found)
        {
            found = false;
            return null;
        }

        public override void Close()
        {
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return null;
        }

        private CompositeLevel LoadXML(string path)
        {
            // Reads the whole file before the Database element is checked. A file with a different
            // category gives null, which GetAllFamilies turns into an empty list.
            CompositeLevel xml = XMLCompositeLevel.ReadXml(path);
            
            //Check if database
            CompositeLevel database = xml.GetChildOfLevel("Database");
            if (database != null)
            {
                string category = database.GetAttributeString("category");
                // An empty or absent category attribute accepts the file for any factory.
                if (string.IsNullOrEmpty(category) || category == m_CategoryName)
                {
                    return xml;
                }
            }

            return null;
        }

        /// <summary>
        /// Receives the root returned by LoadXML and looks up Families and Units as its children. A
        /// missing Families gives an empty list, while a missing Units only skips unit
        /// recalculation.
        /// </summary>
        private List<REXFamilyType> GetAllFamilies(CompositeLevel database, string dbName, string dir)
        {
            //Get all families
            CompositeLevel families = database.GetChildOfLevel("Families");
            if (families == null)
            {
                return new List<REXFamilyType>();
            }

            CompositeLevel units = database.GetChildOfLevel("Units");

            List<REXFamilyType> fams = new List<REXFamilyType>();
            // Makes one family per record, in document order.
            foreach (CompositeLevel record in families)
            {
                //Create the family and add it
                REXFamilyType fam = CreateFamilyTypeCompositeBased(record, units, dbName, dir);
                fams.Add(fam);
            }
            return fams;
        }
        private REXFamilyType CreateFamilyTypeCompositeBased(CompositeLevel xmlRecord, CompositeLevel units, string dbName, string dir)
        {
            REXFamilyType type = new T_REXFamilyType() as REXFamilyType;
            if (type != null)
            {
                //Name
                FieldParams paramDesc = this._Settings.GetParamsForDatabaseName(CompositeLevel.xmlName, m_CategoryName);
                if (paramDesc != null)
                {
                    type.Description.SetValue(paramDesc.name, xmlRecord.name);
                }

                //Get properties as string
                foreach (string key in xmlRecord.Attributes.Keys)
                {
                    string val = xmlRecord.Attributes[key];
                    // Matches attribute keys to fields by their database name and ignores keys
                    // with no mapping. Children are handled after attributes, so a child mapped to
                    // the same field overwrites the attribute's value.
                    paramDesc = this._Settings.GetParamsForDatabaseName(key, m_CategoryName);
                    if (paramDesc != null)
                    {
                        object convertedVal = ConvertValue(paramDesc, val);
                        convertedVal = Recalculate(paramDesc, convertedVal, true, units);
                        type.Description.SetValue(paramDesc.name, convertedVal);
                    }
                }
                
                //Get properties as child
                foreach (CompositeLevel child in xmlRecord)
                {
                    // A child's value is read as text before conversion, as attribute values are; an
                    // empty child has none and leaves a number unchanged.
                    string val = child.value;
                    paramDesc = this._Settings.GetParamsForDatabaseName(child.level, m_CategoryName);
                    if (paramDesc != null)
                    {
                        object convertedVal = ConvertValue(paramDesc, val);
                        convertedVal = Recalculate(paramDesc, convertedVal, true, units);
                        type.Description.SetValue(paramDesc.name, convertedVal);
                    }
                }
                
                //Fortify
                REXDBDescription desc = type.Description as REXDBDescription;
                // Records on each description the file name and folder it came from; GetFamily
                // later reloads the file from these.
                desc.DBName = dbName;
                desc.Directory = dir;
            }

            return type;

        }

        /// <summary>
        /// Converts a value by the data type taken from the field's unit name: text, Int32 or
        /// double. A null or empty value, or any other data type, comes back unchanged, so an empty
        /// attribute stays an empty string. A value already boxed as double passes through, and any
        /// other value is parsed from its text by GeneralFunctions.GetDouble.
        /// </summary>
        protected object ConvertValue(FieldParams param, object value)
        {
            EnumDataTypes type = GeneralFunctions.GetDataType(param.unitName);

            if (value != null && value.ToString() != "")
            {
                switch (type)
                {
                    case EnumDataTypes.eString:
                        return value.ToString();
                    case EnumDataTypes.eInt:
                        // Convert.ToInt32 throws a FormatException on text that is not a whole
                        // number, such as "12.5".
                        return Convert.ToInt32(value);
                    case EnumDataTypes.eDbl:
                        {
                            if (value is double)
                            {
                                return Convert.ToDouble(value);
                            }

                            return GeneralFunctions.GetDouble(value.ToString());
                        }
                }
            }

            return value;
        }

        /// <summary>
        /// Recalculates only doubles, and only when the file has a Units element with a child whose
        /// type attribute equals the field's unit name. The symbol is that child's text, or its
        /// symbol attribute when the text is null, and an empty symbol leaves the value as it is.
        /// When values are read from a file, fromInterface is true, so they go from interface units
        /// to base units.
        /// </summary>
        protected object Recalculate(FieldParams param, object value, bool fromInterface, CompositeLevel units)
        {
            EnumDataTypes type = GeneralFunctions.GetDataType(param.unitName);

            if (units != null && value != null && type == EnumDataTypes.eDbl)
            {
                double doubleValue = Convert.ToDouble(value);

                //From Interface to Base
                CompositeLevel unit = units.GetChildOfAttribute("type", param.unitName);
                if (unit != null) //Unit found
                {
                    string symbol = "";
                    if (unit.value != null)
                    {
                        symbol = unit.value;
                    }
                    else
                    {
                        symbol = unit.GetAttributeString("symbol");
                    }
                    if (!string.IsNullOrEmpty(symbol))
                    {
                        if (fromInterface)
                        {
                            return this._Settings.GetBaseFromInterface(symbol, doubleValue, param.power, param.unitName);
                        }
                        else
                        {
                            return this._Settings.GetInterfaceFromBase(symbol, doubleValue, param.power, param.unitName);
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// A null filter keeps all families. The loop runs backwards so that RemoveAt does not
        /// shift entries that are still to be checked.
        /// </summary>
        protected void FilterList(List<REXFamilyType> families, REXContentFilter filter)
        {
            if (filter != null)
            {
                //Remove if not suitable
                for (int i = families.Count - 1; i >= 0; i--)
                {
                    if (!filter.ValidateDescription(families[i].Description))
                    {
                        families.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only families with the same identity as description; it also walks backwards so
        /// that removals don't skip entries.
        /// </summary>
        protected void FilterList(List<REXFamilyType> families, REXCustomDescription description, ConversionSettings settings)
        {
            //Remove if not suitable
            for (int i = families.Count - 1; i >= 0; i--)
            {
                if (!description.IsOfSameIdentity((REXCustomDescription)families[i].Description, settings, m_CategoryName))
                {
                    families.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the first family in list order whose description has the same identity, or null
        /// when none matches.
        /// </summary>
        protected REXFamilyType GetFamilyOfDescription(List<REXFamilyType> families, REXCustomDescription description, ConversionSettings settings)
        {
            for (int i = 0; i < families.Count; i++)
            {
                if (description.IsOfSameIdentity((REXCustomDescription)families[i].Description, settings, m_CategoryName))
                {
                    return families[i];
                }
            }

            return null;
        }

        protected List<REXDBDescription> GetDescriptionsOfDescription(List<REXFamilyType> families, REXCustomDescription description, ConversionSettings settings, bool abortIfOneFound)
        {
            List<REXDBDescription> fams = new List<REXDBDescription>();

            for (int i = 0; i < families.Count; i++)
            {
                if (description.IsOfSameIdentity((REXCustomDescription)families[i].Description, settings, m_CategoryName))
                {
                    fams.Add(families[i].Description as REXDBDescription);
                }

                // Uses the non-short-circuit &, so both sides are evaluated. With abortIfOneFound
                // set, the first match returns a one-element list; otherwise every match is
                // collected.
                if (fams.Count > 0 & abortIfOneFound)
                {
                    return fams;
                }
            }

            return fams;
        }
    }
}
