// Framework replacement (stubs/): stands in for the maker's REX.Common wrapper of a COM object.
using System;

namespace REX.Common
{
    /// <summary>
    /// Holds the object a wrapper forwards to. The stand-in engines are always there, so Object
    /// is null only after Release.
    /// </summary>
    public class REXCOMProxyClass<T> : IDisposable where T : class
    {
        private T _Object;

        protected REXCOMProxyClass(T obj)
        {
            _Object = obj;
        }

        public T Object
        {
            get
            {
                return _Object;
            }
        }

        /// <summary>
        /// Lets the object go; the wrapper cannot be used afterwards.
        /// </summary>
        public void Release()
        {
            _Object = null;
        }

        public void Dispose()
        {
            Release();
        }
    }
}
