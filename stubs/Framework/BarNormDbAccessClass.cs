// Framework replacement (stubs/): stands in for the maker's REX.Common.DbNorm proxy that creates
// the bar-norm database engine and lets it go.
using ROBarNormDbLib;

namespace REX.Common.DbNorm
{
    public class BarNormDbAccessClass
    {
        private IBarNormDbAccess _Interface;

        public BarNormDbAccessClass()
        {
            _Interface = new BarNormDbAccess();
        }

        /// <summary>
        /// The engine, or null once released.
        /// </summary>
        public IBarNormDbAccess Interface
        {
            get
            {
                return _Interface;
            }
        }

        /// <summary>
        /// Lets the engine and the norm it loaded go.
        /// </summary>
        public void Release()
        {
            _Interface = null;
        }
    }
}
