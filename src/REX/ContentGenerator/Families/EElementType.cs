namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Element type a family is meant for.
    /// </summary>
    public enum EElementType
    {
        UNKNOWN
    }
}
