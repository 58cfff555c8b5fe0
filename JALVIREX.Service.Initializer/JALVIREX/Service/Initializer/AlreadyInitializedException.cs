using System;

namespace JALVIREX.Service.Initializer
{
    /// <summary>
    /// The core of this process was initialized before; it is initialized once per process.
    /// </summary>
    public class AlreadyInitializedException : InvalidOperationException
    {
        public AlreadyInitializedException(string message)
            : base(message)
        {
        }
    }
}
