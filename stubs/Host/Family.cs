// Host stand-in (stubs/): the CAD host is not rebuilt. A loadable family and its types, from a family
// file in the stand-in's plain format:
//   <Family category="OST_StructuralFraming">
//     <Parameter name="b" value="0" />
//   </Family>
// Loaded, the family (named after the file) has one type of its own name with a double parameter
// per Parameter (value in the host's units, 0 when left out).
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        internal Family(Document document, XElement root, string name)
            : base(document, (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)root.Attribute("category")))
        {
            Name = name;
            FamilySymbol symbol = new FamilySymbol(this);
            symbol.Name = name;
            foreach (XElement parameter in root.Elements("Parameter"))
            {
                symbol.AddParameter((string)parameter.Attribute("name"), null, StorageType.Double, double.Parse((string)parameter.Attribute("value") ?? "0", CultureInfo.InvariantCulture));
            }
        }

        public Category FamilyCategory
        {
            get { return Category; }
        }
    }

    /// <summary>
    /// A placed element of a family's type, such as a beam, that a caller makes; it can host bars.
    /// </summary>
    public class FamilyInstance : Element
    {
        public FamilyInstance(FamilySymbol symbol)
            : base(symbol.Document, symbol.Category.BuiltInCategory)
        {
            Symbol = symbol;
        }

        public FamilySymbol Symbol { get; private set; }
    }

    /// <summary>
    /// A type of a loaded family, of the family's category.
    /// </summary>
    public class FamilySymbol : Element
    {
        internal FamilySymbol(Family family)
            : base(family.Document, family.Category.BuiltInCategory)
        {
            Family = family;
        }

        public Family Family { get; private set; }

        /// <summary>
        /// A new type of the same family with the name and a copy of the parameters.
        /// </summary>
        public FamilySymbol Duplicate(string name)
        {
            FamilySymbol copy = new FamilySymbol(Family);
            copy.Name = name;
            foreach (Parameter p in Parameters)
            {
                copy.AddParameter(p.Definition.Name, null, p.StorageType, p.Value);
            }
            return copy;
        }
    }
}
