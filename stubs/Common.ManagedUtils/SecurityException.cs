// Stand-in for Common.ManagedUtils.SecurityException: raised by the CAD engine for a file it may not open (password protected).
using System;

namespace Common.ManagedUtils
{
    public sealed class SecurityException : Exception
    {
        public SecurityException(string message) : base(message)
        {
        }
    }
}
