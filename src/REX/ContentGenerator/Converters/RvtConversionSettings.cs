using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Sections;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Settings of the host side: those of the library side, read from the same file, with the
    /// document, the host's units, the host-side flags and words, the family files of rebar shapes
    /// and the templates of custom categories.
    /// </summary>
    public class RvtConversionSettings : RexConversionSettings, IRvtContentSettings
    {
        #region fields

        private Document _Document;
        private bool _CreateNewElement;
        private Dictionary<string, CompositeLevel> _CustomTemplates = new Dictionary<string, CompositeLevel>();

        #endregion
        #region constructor

        public RvtConversionSettings(Document doc)
        {
            _Document = doc;
            _CreateNewElement = _Root.GetAttributeString("CreateNewElement") == "1";
        }

        #endregion
        #region properties

        public Document RevitDocument
        {
            get { return _Document; }
        }

        public bool CreateNewElement
        {
            get { return _CreateNewElement; }
            set { _CreateNewElement = value; }
        }

        /// <summary>
        /// Whether an element found for a family is rewritten with the family's values.
        /// </summary>
        public bool Update
        {
            get { return _Root.GetAttributeString("Update") == "1"; }
        }

        /// <summary>
        /// Whether a bar made from a shape is made away from its place and moved there once its
        /// dimensions are set.
        /// </summary>
        public bool RebarPostGenerateCorrection
        {
            get { return _Root.GetAttributeString("RebarPostGenerateCorrection") == "1"; }
        }

        #endregion
        #region units

        /// <summary>
        /// A value in the host's unit of the unit type, to the power, converted to base units. A
        /// unit type without a host unit is in base units already.
        /// </summary>
        public double GetBaseFromInterface(double value, double power, string unitType)
        {
            return value * Math.Pow(GetUnitCoeff(GetHostUnit(unitType)), power);
        }

        public double GetInterfaceFromBase(double value, double power, string unitType)
        {
            return value / Math.Pow(GetUnitCoeff(GetHostUnit(unitType)), power);
        }

        private string GetHostUnit(string unitType)
        {
            CompositeLevel unit = _Root.GetChildOfLevel("HostUnits").GetChildOfAttribute("type", unitType);
            return unit != null ? unit.GetAttributeString("symbol") : null;
        }

        #endregion
        #region resources and files

        /// <summary>
        /// The word of the key (STIRRUP, STANDARD, SEISMIC, HOOK) that names new elements.
        /// </summary>
        public string GetGeneralResource(string key)
        {
            return _Root.GetChildOfLevel("Words").GetAttributeString(key);
        }

        /// <summary>
        /// The family file of the shape template of the code in the catalogue; false when there is
        /// none.
        /// </summary>
        public bool GetPath2RebarShapeRVTFamily(string code, string dbName, out string path)
        {
            CompositeLevel template = GetTemplateRebarShape(code, dbName) as CompositeLevel;
            path = template != null && template.GetAttributeString("family") != "" ? Path.Combine(_Folder, template.GetAttributeString("family")) : "";
            return File.Exists(path);
        }

        /// <summary>
        /// The family file of the category's first template for the database, or for any when the
        /// template names none; "" when none fits.
        /// </summary>
        public string GetTemplateFamilyFile(ECategoryType category, string dbName)
        {
            CompositeLevel templates = GetTemplates(category);
            if (templates != null)
            {
                foreach (CompositeLevel template in templates)
                {
                    if (template.GetAttributeString("db") == "" || template.GetAttributeString("db") == dbName)
                    {
                        return Path.Combine(_Folder, template.GetAttributeString("family"));
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// The folder for temporary copies of family files, made when missing.
        /// </summary>
        public string getTempDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "REX.ContentGenerator")).FullName;
        }

        /// <summary>
        /// Loads the templates of a custom category: a Templates element with one child per
        /// template, its family file relative to templatesDirectory.
        /// </summary>
        public void LoadCustomTemplatesFile(string name, string templatesFilePath, string templatesDirectory)
        {
            CompositeLevel templates = XMLCompositeLevel.ReadXml(templatesFilePath);
            templates.AddAttribute("directory", templatesDirectory);
            _CustomTemplates[name] = templates;
        }

        /// <summary>
        /// The templates of a custom category, or null when none are loaded.
        /// </summary>
        public CompositeLevel GetCustomTemplates(string name)
        {
            CompositeLevel templates;
            return _CustomTemplates.TryGetValue(name, out templates) ? templates : null;
        }

        /// <summary>
        /// Releases the maps; they are read again on their next use.
        /// </summary>
        public void OnClose()
        {
            ResetUserMap();
            ResetGlobalMap();
        }

        #endregion
    }
}
