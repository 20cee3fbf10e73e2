/*
 * Sorts structural framing and column family symbols into a tree of Beam and Column nodes. Each of
 * those nodes has Parametric, DataBase and Unknown section nodes, which hold one node per family
 * and one leaf per symbol. AddElement picks the element and section kind, asks the matching
 * sub-converter for the symbol's family type, and registers certified types with it. Most lookups
 * are forwarded to the database-section converter, or through GetConverter by section category.
 * Both sub-converters share this tree, and their element-generated events are re-raised as this
 * converter's own.
 */
using System;
using REX.Geometry;
using REX.Foundation;
using System.Collections.Generic;

internal class StructuralFamilyConverter : ElementConverter
{
    /// <summary>
    /// Root of the tree; it is built in the constructor and handed by reference to both
    /// sub-converters.
    /// </summary>
    protected FamilyCollection familyTree;
    private DbSectionConverter dbSectionConverter;
    private ParamSectionConverter paramSectionConverter;

    public StructuralFamilyConverter(ExporterSettings Settings)
        : base(Settings)
    {
        // The root has no parent. The section node names given here must match the strings
        // GetSectionNode and GetElementNode look up, or those lookups find nothing.
        familyTree = new FamilyCollection(null, "", "");

        FamilyCollection level;

        FamilyCollection beams = new FamilyCollection(familyTree, "", "Beam");
        familyTree.Add(beams);
        level = new FamilyCollection(beams, "", "Parametric");
        beams.Add(level);
        level = new FamilyCollection(beams, "", "DataBase");
        beams.Add(level);
        level = new FamilyCollection(beams, "", "Unknown");
        beams.Add(level);

        FamilyCollection columns = new FamilyCollection(familyTree, "",  "Column");
        familyTree.Add(columns);
        level = new FamilyCollection(columns, "", "Parametric");
        columns.Add(level);
        level = new FamilyCollection(columns, "", "DataBase");
        columns.Add(level);
        level = new FamilyCollection(columns, "", "Unknown");
        columns.Add(level);

        // Both sub-converters get the same tree object, so they see the same nodes this class
        // fills and Reset clears.
        dbSectionConverter = new DbSectionConverter(Settings, familyTree);
        paramSectionConverter = new ParamSectionConverter(Settings, familyTree);

        // Events from either sub-converter reach this converter's listeners through
        // Converter_ElementGenerated.
        dbSectionConverter.OnElementGenerated += new REX.ContentGenerator.Converters.ElementGenerated(Converter_ElementGenerated);
        paramSectionConverter.OnElementGenerated += new REX.ContentGenerator.Converters.ElementGenerated(Converter_ElementGenerated);
    }

    private void Converter_ElementGenerated(string OptionalMessage)
    {
        RaiseElementGenerated(OptionalMessage);
    }

    public override Type[] GetSupportedTypes()
    {
        // Both symbols and families are accepted; AddElement handles the two kinds separately.
        Type[] types =
            {
                typeof(global::Autodesk.Revit.DB.FamilySymbol), typeof(global::Autodesk.Revit.DB.Family)
            };

        return
            types;
    }

    public override void Initialize()
    {
        // Initialization only passes through to the two sub-converters, the database one first.
        dbSectionConverter.Initialize();
        paramSectionConverter.Initialize();
    }

    public override ElementConverter GetDefaultConverter()
    {
        // Calls that carry no section category, here and in GetElementName, GetTypeElement and
        // IsSupported, go to the database-section converter.
        return dbSectionConverter;
    }

    public override string GetElementName(global::Autodesk.Revit.DB.Element el)
    {
        return dbSectionConverter.GetElementName(el);
    }

    /// <summary>
    /// With onlyparam false, the names of all family nodes under all section nodes of both element
    /// nodes are listed, whatever the type; for example, two beam families under DataBase and one
    /// column family under Unknown give three names. With onlyparam true, the call goes to the
    /// converter for the type's category, which GetConverter gives only for SECTION_PARAM or
    /// SECTION_DB.
    /// </summary>
    public override List<string> GetFamilyNames(REX.ContentGenerator.Families.REXFamilyType type, bool onlyparam)
    {
        List<string> names = new List<string>();
        if (!onlyparam)
        {
            foreach (FamilyCollection elementNode in familyTree)
            {
                foreach (FamilyCollection sectionNode in elementNode)
                {
                    foreach (FamilyCollection family in sectionNode)
                    {
                        names.Add(family.Name);
                    }
                }
            }
            return
            names;
        }

        return
            GetConverter(type.CategoryType).GetFamilyNames(type, onlyparam);
    }

    public override global::Autodesk.Revit.DB.Element GetTypeElement(global::Autodesk.Revit.DB.Element el)
    {
        return dbSectionConverter.GetTypeElement(el);
    }

    public override bool IsSupported(global::Autodesk.Revit.DB.Element el)
    {
        return dbSectionConverter.IsSupported(el);
    }

    /// <summary>
    /// A Family is only recorded as an empty family, and the call returns true. A FamilySymbol is
    /// taken only in the structural framing or structural columns category; anything else returns
    /// false.
    /// </summary>
    public override bool AddElement(global::Autodesk.Revit.DB.Element el)
    {
        if (el is global::Autodesk.Revit.DB.Family)
        {
            AddEmptyFamily((global::Autodesk.Revit.DB.Family)el);

            return
                true;
        }

        if (!(el is global::Autodesk.Revit.DB.FamilySymbol))
        {
            return
                false;
        }

        var symbol = (global::Autodesk.Revit.DB.FamilySymbol)el;

        if (symbol.Category == null)
        {
            return
                false;
        }

        // The category id's integer value is cast to BuiltInCategory, so only those two built-in
        // categories pass the check below.
        var category = (global::Autodesk.Revit.DB.BuiltInCategory)symbol.Category.Id.IntegerValue;

        if (category != global::Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming &&
            category != global::Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns)
        {
            return
                false;
        }

        // Only SECTION_PARAM and SECTION_DB get a family type. Any other category leaves
        // familyType null and files the symbol under the Unknown section node.
        REX.ContentGenerator.Families.ECategoryType sectionType = GetCategoryType(symbol);
        REX.ContentGenerator.Families.REXFamilyType familyType;
        familyType = null;
        if (sectionType == REX.ContentGenerator.Families.ECategoryType.SECTION_PARAM)
        {
            familyType = paramSectionConverter.GetFamilyType(symbol, REX.ContentGenerator.Families.ECategoryType.SECTION_PARAM);
        }
        else if (sectionType == REX.ContentGenerator.Families.ECategoryType.SECTION_DB)
        {
            familyType = dbSectionConverter.GetFamilyType(symbol, REX.ContentGenerator.Families.ECategoryType.SECTION_DB);
        }
        REX.ContentGenerator.Families.EElementType elementType = REX.ContentGenerator.Families.EElementType.UNKNOWN;

        // After the category check, anything that is not framing is a column.
        if (category == global::Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
        {
            elementType = REX.ContentGenerator.Families.EElementType.BEAM;
        }
        else
        {
            elementType = REX.ContentGenerator.Families.EElementType.COLUMN;
        }

        // A family node is created once per family name within a section, so later symbols of the
        // same family go under the existing node.
        var familyNode = FindFamilyNode(elementType, sectionType, symbol.Family.Name);

        if (familyNode == null)
        {
            var sectionNode = GetSectionNode(elementType, sectionType);

            familyNode = new FamilyCollection(sectionNode, "", symbol.Family.Name);
            sectionNode.Add(familyNode);
        }

        // Each symbol becomes a leaf that wraps the symbol together with its family type, which
        // may be null.
        var symbolLevel = new REX.ContentGenerator.Converters.RVTFamilyCompositeLevel<global::Autodesk.Revit.DB.FamilySymbol>(
                                     familyNode, "",
                                     symbol.Name,
                                     new REX.ContentGenerator.Converters.REXFamilyRvtFamily<global::Autodesk.Revit.DB.FamilySymbol>(symbol, familyType));

        familyNode.Add(symbolLevel);

        // Only certified types are registered, with the converter for their section; the element
        // is passed as both of the first two arguments.
        if (familyType != null && familyType.Certified)
        {
            if (sectionType == REX.ContentGenerator.Families.ECategoryType.SECTION_PARAM)
            {
                paramSectionConverter.RegisterCertified(
                    el, el, familyType);
            }
            else
            {
                dbSectionConverter.RegisterCertified(
                                     el, el,
                                     familyType);
            }
        }

        return
            true;
    }

    /// <summary>
    /// Records framing or column families that have no symbols, as nodes under the Unknown section;
    /// families with symbols add nothing here.
    /// </summary>
    private void AddEmptyFamily(global::Autodesk.Revit.DB.Family family)
    {
        if (family.FamilyCategory == null)
        {
            return;
        }

        var category = (global::Autodesk.Revit.DB.BuiltInCategory)family.FamilyCategory.Id.IntegerValue;
        REX.ContentGenerator.Families.EElementType elementType = REX.ContentGenerator.Families.EElementType.UNKNOWN;

        if (category == global::Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
        {
            elementType = REX.ContentGenerator.Families.EElementType.BEAM;
        }
        else if (category == global::Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns)
        {
            elementType = REX.ContentGenerator.Families.EElementType.COLUMN;
        }
        else
        {
            return;
        }

        if (family.Symbols.Size > 0)
        {
            return;
        }

        var sectionNode = GetSectionNode(elementType, REX.ContentGenerator.Families.ECategoryType.UNKNOWN);

        var familyNode = new FamilyCollection(sectionNode, "", family.Name);

        sectionNode.Add(familyNode);
    }

    /// <summary>
    /// Returns null for any category other than SECTION_PARAM and SECTION_DB, so GetFamilyType,
    /// GetElement and GetElements below need one of those two.
    /// </summary>
    public override ElementConverter GetConverter(REX.ContentGenerator.Families.ECategoryType type)
    {
        switch (type)
        {
            case REX.ContentGenerator.Families.ECategoryType.SECTION_PARAM:
                return
                    paramSectionConverter;
            case REX.ContentGenerator.Families.ECategoryType.SECTION_DB:
                return
                    dbSectionConverter;
        }
        return
            null;
    }

    public override REX.ContentGenerator.Families.REXFamilyType GetFamilyType(global::Autodesk.Revit.DB.Element el, REX.ContentGenerator.Families.ECategoryType sectionType)
    {
        return
            GetConverter(sectionType).GetFamilyType(el, sectionType);
    }

    public override global::Autodesk.Revit.DB.Element GetElement(REX.ContentGenerator.Families.REXFamilyType type, REX.ContentGenerator.Families.ECategoryType sectionType, bool create)
    {
        return
            GetConverter(sectionType).GetElement(type, sectionType, create);
    }

    public override List<global::Autodesk.Revit.DB.Element> GetElements(List<REX.ContentGenerator.Families.REXFamilyType> types, REX.ContentGenerator.Families.ECategoryType sectionType)
    {
        return
            GetConverter(sectionType).GetElements(types, sectionType);
    }

    /// <summary>
    /// Returns null when the section node is missing; otherwise it returns whatever Find gives for
    /// the family name.
    /// </summary>
    protected FamilyCollection FindFamilyNode(REX.ContentGenerator.Families.EElementType elementType, REX.ContentGenerator.Families.ECategoryType sectionType, string familyName)
    {
        var sectionNode = GetSectionNode(elementType, sectionType);

        if (sectionNode == null)
        {
            return
                null;
        }

        return
            sectionNode.Find(familyName);
    }

    /// <summary>
    /// SECTION_DB maps to DataBase, SECTION_PARAM to Parametric, and every other category to
    /// Unknown; for example, the UNKNOWN category from AddEmptyFamily picks Unknown.
    /// </summary>
    protected FamilyCollection GetSectionNode(REX.ContentGenerator.Families.EElementType elementType, REX.ContentGenerator.Families.ECategoryType sectionType)
    {
        var elementNode = GetElementNode(elementType);

        FamilyCollection node;

        switch (sectionType)
        {
            case REX.ContentGenerator.Families.ECategoryType.SECTION_DB:
                node = elementNode.Find(
                    "DataBase");

                break;

            case REX.ContentGenerator.Families.ECategoryType.SECTION_PARAM:
                node = elementNode.Find(
                    "Parametric");
                break;

            default:
                node = elementNode.Find(
                    "Unknown");
                break;
        }

        return
            node;
    }

    /// <summary>
    /// Element types other than BEAM and COLUMN look for a root node named Unknown, but the
    /// constructor adds only Beam and Column at that level.
    /// </summary>
    protected FamilyCollection GetElementNode(REX.ContentGenerator.Families.EElementType elementType)
    {
        FamilyCollection node;

        switch (elementType)
        {
            case REX.ContentGenerator.Families.EElementType.BEAM:
                node = familyTree.Find(
                    "Beam");
                break;

            case REX.ContentGenerator.Families.EElementType.COLUMN:
                node = familyTree.Find(
                    "Column");
                break;

            default:
                node = familyTree.Find(
                    "Unknown");
                break;
        }
        return
            node;
    }

    /// <summary>
    /// This and the following overrides throw when called; the work is done through the members
    /// above and the sub-converters.
    /// </summary>
    public override bool AddElement(global::Autodesk.Revit.DB.Element el, REX.ContentGenerator.Families.REXFamilyType type)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override String GetFamilyName(global::Autodesk.Revit.DB.Element el)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override
        REX.ContentGenerator.Families.REXFamilyType CreateFamilyType()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override
        REX.ContentGenerator.Families.REXDescription CreateDescription()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override REX.ContentGenerator.Families.ECategoryType GetCategoryType()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override REX.ContentGenerator.Families.EMaterial GetMaterial(global::Autodesk.Revit.DB.Element element)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override REX.ContentGenerator.Families.REXDescription ReadDescription(DbParameters source, global::Autodesk.Revit.DB.Element el)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override REX.ContentGenerator.Families.REXDescription GetDescription(global::Autodesk.Revit.DB.Element el)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    public override REX.ContentGenerator.Families.REXDescription ConvertDescription(REX.ContentGenerator.Families.REXDescription descr, bool toLocal, REX.ContentGenerator.Families.ECategoryType sectionType, bool convertUnits)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override global::Autodesk.Revit.DB.Element DuplicateElement(
        REX.ContentGenerator.Families.REXFamilyType type, global::Autodesk.Revit.DB.Element symbol)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override global::Autodesk.Revit.DB.Element CreateElement(REX.ContentGenerator.Families.REXFamilyType type)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected override bool IsValidLabel(string Label)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// The sub-converters are reset before the shared tree is emptied of its families; the Beam
    /// and Column nodes built in the constructor, and their section nodes, stay.
    /// </summary>
    public override bool Reset()
    {
        dbSectionConverter.Reset();
        paramSectionConverter.Reset();

        foreach (FamilyCollection elementNode in familyTree)
        {
            foreach (FamilyCollection sectionNode in elementNode)
            {
                sectionNode.Clear();
            }
        }

        // Reset reports true whatever the sub-converters' Reset calls return.
        return
            true;
    }
}
