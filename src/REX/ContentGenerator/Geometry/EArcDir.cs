namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// Turning sense of an arc, clockwise or counter-clockwise, seen with y up.
    /// </summary>
    public enum EArcDir
    {
        CW,
        CCW
    }
}
