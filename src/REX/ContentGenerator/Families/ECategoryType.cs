namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Category of a family type; custom categories are told apart by name.
    /// </summary>
    public enum ECategoryType
    {
        UNKNOWN,
        SECTION_PARAM,
        SECTION_DB,
        MATERIAL,
        REBAR_BARTYPE,
        REBAR_SHAPE,
        REBAR_HOOK,
        BOLT,
        BOLT_CLASS,
        CUSTOM
    }
}
