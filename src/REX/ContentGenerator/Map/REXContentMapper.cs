namespace REX.ContentGenerator.Map
{
    /// <summary>
    /// The alias map access of a library-side converter, for its callers.
    /// </summary>
    public class REXContentMapper
    {
        private IMapConverter _Converter;

        public REXContentMapper(IMapConverter converter)
        {
            _Converter = converter;
        }

        /// <summary>
        /// The converter whose map operations this mapper reaches.
        /// </summary>
        public IMapConverter Converter
        {
            get { return _Converter; }
        }
    }
}
