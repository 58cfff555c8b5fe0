using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace ShellN
{
    /// <summary>
    /// Owns one reference to a COM object, released by Dispose.
    /// </summary>
    internal class ComObject : IDisposable
    {
        private object _object;

        public ComObject(object comObject)
        {
            _object = comObject;
        }

        public object Object => _object;

        public void Dispose()
        {
            var obj = Interlocked.Exchange(ref _object, null);
            if (obj != null && Marshal.IsComObject(obj))
            {
                Marshal.ReleaseComObject(obj);
            }
        }
    }
}
