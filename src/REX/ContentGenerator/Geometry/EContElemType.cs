namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// Kind of a contour element.
    /// </summary>
    public enum EContElemType
    {
        line,
        arc,
        arc2
    }
}
