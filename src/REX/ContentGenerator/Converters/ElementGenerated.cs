namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Raised by the host-side factories with the unique id of each element they create.
    /// </summary>
    public delegate void ElementGenerated(string id);
}
