/*
 * Removes the ShellBoost shell component for a drive, then turns Windows search indexing back on
 * for the drive's workspace folder. The two steps sit in separate try blocks, so a failed or
 * skipped unregistration does not stop indexing from being restored.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using System;
    using System.Collections.Generic;

    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Common.Windows.Security;
    using Autodesk.Extensions;

    using callback.CBFSShell;
    using callback.ShellBoost.Core;

    using Melvitia.Common.Utilities;
    using Melvitia.NamespaceExtension.Contracts;

    /// <summary>
    /// Unregisters the OBSARIO component for the drive and puts the workspace folder back into Windows
    /// search indexing.
    /// </summary>
    internal sealed class ObsarioUninstaller : INseUninstaller
    {
        private readonly INseOptions nseOptions;
        private readonly ISearchConfiguration searchConfig;
        private readonly ILogger logger;

        public ObsarioUninstaller(INseOptions nseOptions, ISearchConfiguration searchConfig, ILogger logger)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            Check.IsNotNull(searchConfig, nameof(searchConfig));
            Check.IsNotNull(logger, nameof(logger));

            this.nseOptions = nseOptions;
            this.searchConfig = searchConfig;
            // Every message from this class carries the ShellNamespace context tag.
            this.logger = logger.CreateContextLogger(Tags.ShellNamespace);
        }

        public void Uninstall()
        {
            var driveName = nseOptions.Name;
            
            // A missing license entry is logged as an error and a shell exception as a warning.
            // Any other exception from this block propagates and skips the indexing step.
            try
            {
                var licenseInfo = DriveToLicenseMapper.GetLicenseInformation(driveName);
                var shell = new Cbshellboost(licenseInfo.Rtk);
                // Mirrors ObsarioInitializer: an elevated process targets the all-users
                // registration, any other process the per-user one.
                var registrationMode = Uac.IsRunningAsAdmin() ? RegistrationMode.rmAllUsers : RegistrationMode.rmPerUser;
                shell.PerUserInstallation = registrationMode == RegistrationMode.rmPerUser;
                // Uses the same license key as installation, looked up from the drive name.
                shell.Uninstall();
                logger.Log(LogType.Warning, "Feature flag for the OBSARIO component was disabled but the component existed for the user for drive {driveName}. It has been unregistered", driveName);
            }
            catch (KeyNotFoundException e)
            {
                logger.Log(LogType.Error, e, "Failed to obtain OBSARIO license information for drive {driveName}. Skipping unregistration. Full error: {exceptionMessage}", driveName, e.Message);
            }
            catch (CBFSShellCbshellboostException e)
            {
                logger.Log(LogType.Warning, e, "Unregistration of OBSARIO component did not complete; it is likely that no OBSARIO component existed to be unregistered in the first place.");
            }

            try
            {
                // Any failure here is logged and swallowed, so Uninstall can only throw from the
                // first block.
                searchConfig.EnableSearchIndexing(nseOptions.WorkspaceLocation);
            }
            catch (Exception e)
            {
                logger.Log(LogType.Error, e, "Failed to re-enable search indexing for drive {driveName}. Skipping removal. Full error: {exceptionMessage}", driveName, e.Message);
            }
        }
    }
}
