// Framework replacement (stubs/): stands in for the maker's REX.Common editor of a catalogue bar.
using ROBarShapeDbLib;

namespace REX.Common.DbShape.InvokeProxy
{
    /// <summary>
    /// An editing session on one bar. The data it hands out is the bar's own, so it stays valid
    /// after Close and shows every later change.
    /// </summary>
    public class ROBarEditor
    {
        private IROBarShapeDbAccess _Access;
        private int _BarId = -1;

        internal ROBarEditor(IROBarShapeDbAccess access)
        {
            _Access = access;
        }

        /// <summary>
        /// Opens the bar; mode 0 reads, 1 reads and writes (the stand-in does not tell them
        /// apart).
        /// </summary>
        public void Open(int barId, int mode)
        {
            _BarId = barId;
        }

        public RbctData GetData()
        {
            return new RbctData(_Access.GetBarData(_BarId));
        }

        /// <summary>
        /// The engine reads the bar's records only when it recognises the bar, so there is
        /// nothing to recompute here.
        /// </summary>
        public void RefreshObject()
        {
        }

        public void Close()
        {
            _BarId = -1;
        }
    }
}
