namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The settings a caller of REXFamilyConverter can read.
    /// </summary>
    public interface IRexContentSettings
    {
        bool MultiSearch { get; }
        bool SupportUserDatabases { get; }
    }
}
