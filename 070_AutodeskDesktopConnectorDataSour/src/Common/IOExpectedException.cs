using System;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>A file or folder of the disk could not be read or written.</summary>
    public class IOExpectedException : ExpectedException
    {
        private const string IOSource = "IO";

        public IOExpectedException(string message, Exception innerException)
            : base(IOSource, innerException?.GetType().Name ?? string.Empty, message, innerException)
        {
        }
    }
}
