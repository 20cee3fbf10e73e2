namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// A caller's filter on the families a database yields. A null filter keeps them all.
    /// </summary>
    public abstract class REXContentFilter
    {
        public abstract bool ValidateDescription(REXDescription desc);
    }
}
