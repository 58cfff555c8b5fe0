/*
 * Produces per-drive namespace extension DLLs at run time. For a drive ID not yet seen, it copies
 * and patches the x64 and x86 base DLLs into a folder under the root directory named after the
 * current process ID, then records the result. Later calls with the same drive ID return the
 * recorded info without touching the disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;


using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.ShellBoost
{
    internal class ShellNamespaceExtensionLocatorDynamic : IShellNamespaceExtensionLocator
    {
        private readonly ILogger _logger;
        private readonly FolderPath _namespaceExtensionRootDirectory;
        /// <summary>
        /// Keyed by drive ID only, so a later call with the same ID but a different name or icon
        /// still returns the first result.
        /// </summary>
        private readonly Dictionary<Guid, ShellNamespaceExtensionInfo> _locatedExtensionsByDrive;

        public ShellNamespaceExtensionLocatorDynamic(ILogger logger, FolderPath namespaceExtensionRootDirectory)
        {
            Check.IsNotNull(namespaceExtensionRootDirectory, nameof(namespaceExtensionRootDirectory));

            _logger = logger;
            _namespaceExtensionRootDirectory = namespaceExtensionRootDirectory;
            _locatedExtensionsByDrive = new Dictionary<Guid, ShellNamespaceExtensionInfo>();
        }


        public ShellNamespaceExtensionInfo LocateNamespaceExtensions(Guid driveId, string driveName, FilePath driveIconPath)
        {
            if (_locatedExtensionsByDrive.TryGetValue(driveId, out var cachedLocatedNamespaceExtension))
            {
                return cachedLocatedNamespaceExtension;
            }
            // Keeps copies from different processes apart; for example, process 4120 writes under
            // root\4120.
            var processFolder = GetProcessFolder();

            var shellDllInfo = Melvitia.Common.Shell.ShellDllInformation.ShellBoostInformation;

            // Target file names include the drive ID and architecture, so each drive gets its own
            // pair of patched copies.
            var x64ExtensionLocation = ShellNamespaceExtensionUtilities.CopyAndPatchDll(_logger,
                driveId,
                driveName,
                driveIconPath,
                Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.GetBaseDllLocation(shellDllInfo, SupportedShellArchitecture.X64),
                new FilePath(Path.Combine(processFolder, shellDllInfo.GetDllFileName(driveId.ToString(), "x64"))));

            var x86ExtensionLocation = ShellNamespaceExtensionUtilities.CopyAndPatchDll(_logger,
               driveId,
               driveName,
               driveIconPath,
               Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.GetBaseDllLocation(shellDllInfo, SupportedShellArchitecture.X86),
               new FilePath(Path.Combine(processFolder, shellDllInfo.GetDllFileName(driveId.ToString(), "x86"))));



            var namespaceExtension = new ShellNamespaceExtensionInfo
            {
                Id = driveId,
                DriveName = driveName,
                DriveIconPath = driveIconPath,
                X64ExtensionLocation = x64ExtensionLocation,
                X86ExtensionLocation = x86ExtensionLocation
            };
            // Stored only after both copies succeed; if CopyAndPatchDll throws, nothing is
            // recorded and the next call tries again.
            _locatedExtensionsByDrive.Add(driveId, namespaceExtension);
            return namespaceExtension;
        }

        private FolderPath GetProcessFolder()
        {
            var shortId = Process.GetCurrentProcess().Id.ToString(CultureInfo.CurrentCulture);
            var processFolder = new FolderPath(Path.Combine(_namespaceExtensionRootDirectory, shortId));
            // CreateDirectory also creates any missing parents, including the root itself.
            if (!System.IO.Directory.Exists(processFolder))
            {
                System.IO.Directory.CreateDirectory(processFolder);
            }
            return processFolder;
        }
    }
}
