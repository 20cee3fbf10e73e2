/*
 * Supplies parametric section families by building them in memory. Templates are empty families of
 * the requested element type and material. Default families also get default values: their
 * characteristic and dimension properties take the values the settings give for fields of the
 * SECTION_PARAM category, matched by property name and written back through reflection.
 */
using System;
using System.Reflection;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Источник семейств сечений с параметрическим описанием
    /// </summary>
    internal class REXParamSectionFactory : REXFamilyFactory
    {
        #region Public Constructors

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public REXParamSectionFactory(RexConversionSettings Settings)
            : base(Settings, ECategoryType.SECTION_PARAM)
        {
        }

        #endregion //Public Constructors

        #region Overridden Methods

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_ParamSection();
        }

        /// <summary>
        /// Nothing here opens a source, so closing has nothing to release.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Unlike GetFamilyDefault, the template keeps whatever values the constructor gives.
        /// </summary>
        public override REXFamilyType GetFamilyTemplate(EElementType elementType, EMaterial material)
        {
            return new REXFamilyType_ParamSection("", "", elementType, true, material);
        }

        /// <summary>
        /// Семейство с параметрами по умолчанию
        /// </summary>
        public override REXFamilyType GetFamilyDefault(EElementType elementType, EMaterial material, string alias)
        {
            REXFamilyType_ParamSection family = new REXFamilyType_ParamSection("", "", elementType, true, material);
            foreach (object item in family.Parameters.Characteristics)
            {
                PropertyInfo property = item as PropertyInfo;
                // A property whose name has no settings in the category keeps the value the
                // constructor gave it.
                FieldParams fieldParams = _Settings.GetParamsForField(property.Name, ECategoryType.SECTION_PARAM);
                if (fieldParams != null)
                {
                    // The value is written onto the Characteristics object, the same object that
                    // enumerates these properties.
                    property.SetValue(family.Parameters.Characteristics, fieldParams.GetDefaultValue(), null);
                }
            }
            foreach (object item in family.Parameters.Dimensions)
            {
                PropertyInfo property = item as PropertyInfo;
                FieldParams fieldParams = _Settings.GetParamsForField(property.Name, ECategoryType.SECTION_PARAM);
                if (fieldParams != null)
                {
                    property.SetValue(family.Parameters.Dimensions, fieldParams.GetDefaultValue(), null);
                }
            }
            return family;
        }

        #endregion //Overridden Methods
    }
}
