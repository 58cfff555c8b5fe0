using System.Collections.Generic;
using Melvitia.Common.Utilities.Configuration;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Finds the shell component's licence of a drive in the program's settings: the id of the
    /// drive's native proxy under "Obsario.ProxyId.{drive name}" (a drive without it has no
    /// licence entry) and the runtime key under "Obsario.RuntimeLicense.{drive name}" (none when
    /// not set; the component then refuses to install or start).
    /// </summary>
    internal static class DriveToLicenseMapper
    {
        private const string ProxyIdSettingPrefix = "Obsario.ProxyId.";
        private const string RuntimeLicenseSettingPrefix = "Obsario.RuntimeLicense.";

        /// <exception cref="KeyNotFoundException">The drive name has no licence entry.</exception>
        public static DriveLicenseInformation GetLicenseInformation(string driveName)
        {
            var proxyId = ExeConfigurationManager.GetAppSetting(ProxyIdSettingPrefix + driveName);
            if (string.IsNullOrEmpty(proxyId))
            {
                throw new KeyNotFoundException($"No OBSARIO license is configured for drive '{driveName}'.");
            }

            var rtk = ExeConfigurationManager.GetAppSetting(RuntimeLicenseSettingPrefix + driveName);
            return new DriveLicenseInformation(string.IsNullOrEmpty(rtk) ? null : rtk, proxyId!);
        }
    }
}
