/*
 * Locates prebuilt namespace extension DLLs installed for a drive name. When either architecture's
 * DLL is missing, it falls back to another locator supplied at construction. The ID it reports is
 * derived from the drive name rather than taken from the driveId argument.
 */
using System;
using System.IO;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.ShellBoost
{
    internal class ShellNamespaceExtensionLocatorStatic : IShellNamespaceExtensionLocator
    {
        private readonly ILogger _logger;
        private readonly IShellNamespaceExtensionLocator _backupLocator;

        public ShellNamespaceExtensionLocatorStatic(ILogger logger, IShellNamespaceExtensionLocator backupLocator)
        {
            // The fallback locator is required, but the logger may be null, as the ?. call below
            // allows.
            Check.IsNotNull(backupLocator, nameof(backupLocator));
            _logger = logger;
            _backupLocator = backupLocator;

        }

        public ShellNamespaceExtensionInfo LocateNamespaceExtensions(Guid driveId, string driveName, FilePath driveIconPath)
        {
            var id = Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.CreateStaticGuidFromDriveName(driveName);
            var shellDllInfo = Melvitia.Common.Shell.ShellDllInformation.ShellBoostInformation;

            var x64ExtensionLocation = Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(shellDllInfo, driveName, SupportedShellArchitecture.X64);
            var x86ExtensionLocation = Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(shellDllInfo, driveName, SupportedShellArchitecture.X86);

            // Both DLLs must exist. If either is absent, the error is logged and the fallback
            // handles the call with the original drive ID, so its result carries that ID instead
            // of the name-derived one.
            if (!System.IO.File.Exists(x64ExtensionLocation) || !System.IO.File.Exists(x86ExtensionLocation))
            {
                _logger?.Error("Failed to locate static DLLs for drive: {DriveName}", driveName);
                return _backupLocator.LocateNamespaceExtensions(driveId, driveName, driveIconPath);

            }

            return new ShellNamespaceExtensionInfo
            {
                Id = id,
                DriveName = driveName,
                DriveIconPath = driveIconPath,
                X64ExtensionLocation = x64ExtensionLocation,
                X86ExtensionLocation = x86ExtensionLocation
            };
        }
    }
}
