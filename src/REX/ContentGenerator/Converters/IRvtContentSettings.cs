namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The settings a caller of RVTFamilyConverter can read and change.
    /// </summary>
    public interface IRvtContentSettings
    {
        /// <summary>
        /// Whether a lookup creates the document element it does not find.
        /// </summary>
        bool CreateNewElement { get; set; }
    }
}
