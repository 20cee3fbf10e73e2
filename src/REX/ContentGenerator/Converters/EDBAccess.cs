namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// How databases are read: through the DbRoot engine or through ADO tables. It decides the
    /// database file extension.
    /// </summary>
    public enum EDBAccess
    {
        DBROOT,
        ADO
    }
}
