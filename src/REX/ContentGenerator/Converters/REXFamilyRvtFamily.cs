using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// A document element paired with the library family it was read as.
    /// </summary>
    internal class REXFamilyRvtFamily<T> where T : Element
    {
        public REXFamilyRvtFamily(T rvtElement, REXFamilyType fam)
        {
            RvtElement = rvtElement;
            FamilyREX = fam;
        }

        public T RvtElement { get; private set; }

        public REXFamilyType FamilyREX { get; set; }
    }
}
