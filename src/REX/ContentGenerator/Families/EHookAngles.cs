namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Hook angle. The values are stored as numbers, so their order must not change.
    /// </summary>
    public enum EHookAngles
    {
        none,
        angle90,
        angle135,
        angle180,
        angleUser
    }
}
