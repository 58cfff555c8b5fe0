using System;
using System.Diagnostics;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>The host program's version and bitness, read from the host's executable file.</summary>
    internal class HostInformation
    {
        private HostInformation(string versionNumber, string bitness)
        {
            VersionNumber = versionNumber;
            Bitness = bitness;
        }

        public string VersionNumber { get; }

        public string Bitness { get; }

        public static HostInformation CreateFromHostFile()
        {
            string version = null;
            var hostFile = Process.GetCurrentProcess().MainModule?.FileName;
            if (!string.IsNullOrEmpty(hostFile))
            {
                version = FileVersionInfo.GetVersionInfo(hostFile).ProductVersion;
            }

            return new HostInformation(version, Environment.Is64BitProcess ? "64" : "32");
        }
    }
}
