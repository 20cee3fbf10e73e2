using Autodesk.Revit.DB;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// A node of a host-side factory's element list that holds an element with its family.
    /// </summary>
    internal class RVTFamilyCompositeLevel<T> : CompositeLevel where T : Element
    {
        public RVTFamilyCompositeLevel(CompositeLevel parent, string level, string name, REXFamilyRvtFamily<T> fam)
            : base(parent, level, name)
        {
            FamilyRvtREX = fam;
        }

        public REXFamilyRvtFamily<T> FamilyRvtREX { get; private set; }
    }
}
