/*
 * Reads material rows from database tables into material descriptions, and builds material family
 * types either from a name lookup or from per-field defaults. ReadRow copies each column into the
 * description's characteristics, falling back to its general description fields. When asked,
 * ReadRow then runs ConvertUnits in inverse mode. ConvertUnits rescales stress and
 * force-per-volume values for two named databases only, dividing in one direction and multiplying
 * in the other by the same factor. FillFilter and MatchesRow both key on the material NAME, and
 * ReadMaterial maps the integer TYPE column to a material through ToMaterial.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Creation;

using IDbRootLib;
using REX.Common;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

internal class MaterialsConverter : DatabaseConverter
{
    public MaterialsConverter(ConverterSettings Settings)
        : base("MATERIALS", Settings, REX.ContentGenerator.Families.ECategoryType.MATERIAL)
    {
    }

    public override
        REX.ContentGenerator.Families.REXFamilyType CreateDefaultType(REX.ContentGenerator.Families.EElementType elem, REX.ContentGenerator.Families.EMaterial material)
    {
        return
            new REX.ContentGenerator.Families.REXFamilyType_Material("", "", elem, true, material);
    }

    public override REX.ContentGenerator.Families.REXFamilyType CreateTypeFromName(REX.ContentGenerator.Families.EElementType elem, string name, out Boolean isMat)
    {
        var familyType = new REX.ContentGenerator.Families.REXFamilyType_Material();

        // A type built from a name starts uncertified, whatever the name lookup returns.
        familyType.Certified = false;

        string logName;

        // isMat is true only when the lookup gave a non-empty name; the database name from the
        // same lookup goes into DBName either way.
        familyType.Parameters.Description.NAME =
            DbHelper.GetLocalName(name, REX.ContentGenerator.Families.ECategoryType.MATERIAL, out logName)
                ;
        isMat = (!string.IsNullOrEmpty(familyType.Parameters.Description.NAME));
        familyType.Parameters.DBName = logName;

        return
            familyType;
    }

    public override
        REX.ContentGenerator.Families.REXFamilyType CreateTypeWithDefaults(REX.ContentGenerator.Families.EElementType elem, REX.ContentGenerator.Families.EMaterial material, string Name)
    {
        var familyType = new REX.ContentGenerator.Families.REXFamilyType_Material("", "", elem, true, material);
        REX.ContentGenerator.Families.EMaterial defaultMaterial;

        // GENERIC takes its defaults from the STEEL key, so GENERIC itself is never used as the
        // default key; any other material uses its own key.
        defaultMaterial = (material == REX.ContentGenerator.Families.EMaterial.GENERIC) ? REX.ContentGenerator.Families.EMaterial.STEEL : material;

        PropertyInfo property;
        FieldParams fieldParams;
        // Each characteristic, enumerated as a PropertyInfo, gets the default its field parameters
        // give for the material key; properties without field parameters keep the values set by
        // the constructor.
        foreach (var item in familyType.Parameters.Characteristics)
        {
            property = item as PropertyInfo;

            fieldParams = DbHelper.GetParamsForField(property.Name, REX.ContentGenerator.Families.ECategoryType.MATERIAL);

            if (fieldParams != null)
            {
                property.SetValue(
                             familyType.Parameters.Characteristics,
                             fieldParams.GetDefaultValue(DbHelper.GetMaterialKey(defaultMaterial)), null);
            }
        }

        PropertyInfo descProperty;
        FieldParams descParams;
        // Descriptive fields get the same default fill before the name override below, so a
        // supplied Name is not overwritten by a default NAME.
        foreach (var item in familyType.Parameters.Description)
        {
            descProperty = item as PropertyInfo;

            descParams = DbHelper.GetParamsForField(descProperty.Name, REX.ContentGenerator.Families.ECategoryType.MATERIAL);

            if (descParams != null)
            {
                descProperty.SetValue(
                    familyType.Parameters.Description,
                    descParams.GetDefaultValue(DbHelper.GetMaterialKey(defaultMaterial)), null);
            }
        }

        if (Name != "")
        {
            familyType.Parameters.Description.NAME = Name;
        }

        return
            familyType;
    }

    public override DbParameters GetDbParameters(string name)
    {
        return
            null;
    }

    /// <summary>
    /// Only RMAT001 and RMATC070, matched ignoring case, are converted; every other database
    /// returns untouched. A forward call multiplies by the factor and an inverse call divides, so
    /// an inverse pass followed by a forward pass restores the value: with factor 4, 10 becomes 2.5
    /// and then 10 again.
    /// </summary>
    public override void ConvertUnits(REX.ContentGenerator.Families.REXDBDescription descr, string path, string logName, Boolean inverse)
    {
        var description = descr as REX.ContentGenerator.Families.REXMaterialDBDescription;

        if (string.Compare(logName, "RMAT001", true) != 0 && string.Compare(logName, "RMATC070", true) != 0)
        {
            return;
        }

        if (description != null)
        {
            PropertyInfo property;
            FieldParams fieldParams;
            double value, factor;
            foreach (var item in description.Characteristics)
            {
                property = item as PropertyInfo;

                fieldParams = DbHelper.GetParamsForField(property.Name, REX.ContentGenerator.Families.ECategoryType.MATERIAL);
                // The cast needs each characteristic value to be a boxed double, and it runs
                // before the field-parameter check, so fields that are not converted are read as
                // well.
                value = (double)description.Characteristics.GetValue(property.Name);

                // Fields whose unit is neither stress nor force per volume keep factor 1 and are
                // written back unchanged.
                factor = 1;

                if (fieldParams != null)
                {
                    if (fieldParams.unitName == "UC_Stress")
                    {
                        // Only the two names pass the check above, so any name that is not RMAT001
                        // after upper-casing is RMATC070 and takes the MN branch.
                        if (logName.ToUpper() == "RMAT001")
                        {
                            // The kip factor is divided by the FromUnits result for inches with 2
                            // as the last argument; the force-per-volume branch uses 3 instead.
                            factor = DbHelper.FromUnits("kip", 1, 1);
                            factor /= DbHelper.FromUnits("in", 1, 2);
                        }
                        else
                        {
                            factor = DbHelper.FromUnits("MN", 1, 1);
                        }
                    }
                    else if (fieldParams.unitName == "UC_ForceDistVol")
                    {
                        if (logName.ToUpper() == "RMAT001")
                        {
                            factor = DbHelper.FromUnits("kip", 1, 1);
                            factor /= DbHelper.FromUnits("in", 1, 3);
                        }
                        else
                        {
                            factor = DbHelper.FromUnits("MN", 1, 1);
                        }
                    }

                    if (inverse)
                    {
                        value /= factor;
                    }
                    else
                    {
                        value *= factor;
                    }

                    description.Characteristics.SetValue(property.Name, value);
                }
            }
        }
    }

    /// <summary>
    /// NAME is reported as the main name, and a trimmed, non-blank SECOND_NAME as the only other
    /// name. The method returns false with a null list when the description is not a material one
    /// or NAME is empty.
    /// </summary>
    public override Boolean GetNames(REX.ContentGenerator.Families.REXDBDescription descr, out string name, out List<string> otherNames)
    {
        otherNames = null;
        name = "";

        var description = descr as REX.ContentGenerator.Families.REXMaterialDBDescription;

        if (description == null)
        {
            return false;
        }

        if (description.Description.NAME != "")
        {
            name = description.Description.NAME;
            otherNames = new List<string>();

            string secondName = description.Description.SECOND_NAME.Trim();
            if (secondName != "")
            {
                otherNames.Add(secondName);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Fields are matched by position: the name of column i in this table's description labels
    /// value i of the row.
    /// </summary>
    public override void ReadRow(IDbDatabase db, IDbTableRow row, REX.ContentGenerator.Families.REXDBDescription descr, 
        string path, string logName, Boolean writeToDesFile, int index, Dictionary<string, int> fieldIndices)
    {
        var description = descr as REX.ContentGenerator.Families.REXMaterialDBDescription;

        for (int i = 0, count = row.FieldsCount; i < count; ++i)
        {
            var fieldName = db.TableDescrByName(TableName).FieldByIndex(i).Name;
            var fieldValue = row.FieldByIndex(i).Value;

            // Characteristics take priority; a field they reject is offered to the general
            // description instead.
            if (!description.Characteristics.SetValue(fieldName, fieldValue))
            {
                description.Description.SetValue(fieldName, fieldValue);
            }
        }

        description.DBName = logName;
        description.Directory = path;

        string.Concat(Path.Combine(path, logName), GetFileExtension());

        if (writeToDesFile)
        {
            // When writing to the description file, the values are converted with inverse set,
            // which divides by the factor.
            ConvertUnits(description, "", logName, true);
        }
    }

    public override REX.ContentGenerator.Families.REXDBDescription CreateDBDescription()
    {
        return
            new REX.ContentGenerator.Families.REXMaterialDBDescription();
    }

    public override REX.ContentGenerator.Families.REXFamilyType NewFamilyType()
    {
        return
            new REX.ContentGenerator.Families.REXFamilyType_Material();
    }

    /// <summary>
    /// A row matches when its NAME column equals the description's NAME exactly and
    /// case-sensitively; fieldIndices is passed to GetFieldIndex to find that column.
    /// </summary>
    public override Boolean MatchesRow(Boolean local, REX.ContentGenerator.Families.REXDescription descr, IDbTableRow row, DbDatabase db, Dictionary<string, int> fieldIndices)
    {
        var description = descr as REX.ContentGenerator.Families.REXMaterialDBDescription;

        var name = row.FieldByIndex(GetFieldIndex(db, "NAME", fieldIndices)).Value.ToString();
        
        return
            (name == description.Description.NAME);
    }

    public override REX.ContentGenerator.Families.REXDBDescription CreateDBDescription(string name, string descr, REX.Common.ADO.DTableDataObjectCollection collection)
    {
        return
            new REX.ContentGenerator.Families.REXMaterialDBDescription(name, descr, collection);
    }

    public override void FillFilter(Boolean local, REX.ContentGenerator.Families.REXDescription descr, REX.Common.ADO.DTableDataObjectCollection collection, out Boolean found)
    {
        // found becomes true only when there is a non-empty NAME to filter on; exactly one
        // equality condition on the NAME column is then added.
        found = false;

        var description = descr as REX.ContentGenerator.Families.REXMaterialDBDescription;

        if (description == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(description.Description.NAME))
        {
            return;
        }

        found = true;

        collection.AddItem2Collection(description.Description.NAME, "NAME", false, DataTypesComparer.NewEqual(), "");
    }

    public override void ReadMaterial(REX.ContentGenerator.Families.REXFamilyType type, REX.Common.ADO.DTableDataObjectCollection collection, string elType)
    {
        DTableDataObject dataObject;
        // A missing TYPE entry leaves the type's material as it was.
        dataObject = collection.GetObject("TYPE");
        if (dataObject != null)
        {
            type.Material = ToMaterial(dataObject.GetInt());
        }
    }

    public override void ReadMaterial(REX.ContentGenerator.Families.REXFamilyType type, IDbTableRow row, string elType)
    {
        // Convert.ToInt32 accepts any convertible value, such as a short or a numeric string; a
        // null field leaves the material unchanged.
        var value = row.FieldByName("TYPE").Value;
        if (value != null)
        {
            type.Material = ToMaterial(System.Convert.ToInt32(value));
        }
    }

    public override Boolean IsSupportedDatabase(string logName)
    {
        // Only these four names, compared case-sensitively, are rejected; any other name,
        // including an empty one, is supported.
        if (logName == "PNBETMAT" || logName == "mprots" || logName == "Joist001" || logName == "Rmsnr048")
        {
            return
                false;
        }

        return
            true;
    }

    public REX.ContentGenerator.Families.EMaterial ToMaterial(int type)
    {
        // Codes 1 and 3 both map to STEEL; anything outside 1 to 4, such as 0 or 5, becomes
        // GENERIC.
        switch (type)
        {
            case 1:
                return REX.ContentGenerator.Families.EMaterial.STEEL;
            case 2:
                return REX.ContentGenerator.Families.EMaterial.CONCRETE;
            case 3:
                return REX.ContentGenerator.Families.EMaterial.STEEL;
            case 4:
                return REX.ContentGenerator.Families.EMaterial.WOOD;
            default:
                return REX.ContentGenerator.Families.EMaterial.GENERIC;
        }
    }
}
