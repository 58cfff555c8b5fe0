/*
 * Resolves the x64 and x86 shell extension DLL paths for a drive once, when the object is built,
 * from the license proxy id, and exposes them as read-only properties.
 */
namespace Melvitia.VirtualFileSystem.Shell
{
    using System.IO;

    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using Melvitia.Common.Shell;
    using Melvitia.NamespaceExtension.Contracts;

    internal class ProxyLocationProvider : IProxyLocationProvider
    {
        private readonly ILogger? _logger;
        public ProxyLocationProvider(INseOptions nseOptions, ILogger logger)
        {
            Check.IsNotNull(logger, nameof(logger));

            _logger = logger;
            // The license entry is looked up by the drive name from the options.
            var licenseInformation = DriveToLicenseMapper.GetLicenseInformation(nseOptions.Name);

            var x64Location = ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(ShellDllInformation.ObsarioInformation, licenseInformation.ProxyId, SupportedShellArchitecture.X64);
            var x86Location = ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(ShellDllInformation.ObsarioInformation, licenseInformation.ProxyId, SupportedShellArchitecture.X86);

            // Both architectures must be present. If either is missing, the constructor logs and
            // throws FileNotFoundException naming the x64 path, so resolving this service fails
            // and no half-set location is exposed.
            var workspaceDllsExist = File.Exists(x64Location.Value) && File.Exists(x86Location.Value);

            if (!workspaceDllsExist)
            {
                _logger?.Log(LogType.Error, "Failed to locate static DLLs for drive: {DriveName}", nseOptions.Name);
                throw new FileNotFoundException("Failed to locate static DLL for drive", x64Location.Value);
            }

            X64ExtensionLocation = x64Location;
            X86ExtensionLocation = x86Location;
        }

        public Autodesk.Common.IO.FilePath X64ExtensionLocation { get; }

        public Autodesk.Common.IO.FilePath X86ExtensionLocation { get; }
    }
}
