namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Material kind of a family.
    /// </summary>
    public enum EMaterial
    {
        UNKNOWN,
        GENERIC,
        STEEL,
        CONCRETE,
        WOOD
    }
}
