namespace REX.ContentGenerator.Map
{
    /// <summary>
    /// The alias map access of a host-side converter, for its callers.
    /// </summary>
    public class RVTContentMapper : REXContentMapper
    {
        public RVTContentMapper(IMapConverter converter)
            : base(converter)
        {
        }
    }
}
