/*
 * Records the current process's id and name at construction, together with the version, bitness,
 * ring and single sign-on environment passed in. All of these are exposed as read-only values
 * through both implemented interfaces.
 */
using System.Diagnostics;
using Autodesk.Common;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Core.DataSourceHost
{
    internal class HostInformation : IHostInformation, IApplicationInfo
    {
        internal HostInformation(
            System.Version productVersion, 
            string bitness,
            string ring,
            SingleSignOnEnvironment sso)
        {
            // The process is queried once, so the id and name are a snapshot taken when the object
            // is built.
            Process process = Process.GetCurrentProcess();
            ProcessId = process.Id;
            Name = process.ProcessName;
            VersionNumber = productVersion;
            Bitness = bitness;
            Ring = ring;
            SingleSignOnEnvironment = sso;
        }

        public int ProcessId { get; }

        public string Name { get; }

        public string AlternateProcessName { get; }

        public System.Version VersionNumber { get; }

        public string Bitness { get; }

        public string Ring { get; }

        public SingleSignOnEnvironment SingleSignOnEnvironment { get; }
    }
}
