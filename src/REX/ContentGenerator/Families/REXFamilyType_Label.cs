using System;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// A label designation of a category (place, thickness, ...), as listed by GetLabels.
    /// </summary>
    [Serializable()]
    public class REXFamilyType_Label : REXFamilyType
    {
    }
}
