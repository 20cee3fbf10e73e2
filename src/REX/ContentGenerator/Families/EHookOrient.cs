namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Side a hook turns to.
    /// </summary>
    public enum EHookOrient
    {
        left,
        right
    }
}
