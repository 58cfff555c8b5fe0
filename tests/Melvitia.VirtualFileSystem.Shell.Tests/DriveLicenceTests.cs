using System;
using System.Collections.Generic;
using System.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using callback.CBFSShell;
using Melvitia.Common.Shell;
using Melvitia.Common.Utilities.Configuration;
using Xunit;

namespace Melvitia.VirtualFileSystem.Shell.Tests
{
    /// <summary>
    /// Runs with the program's settings read from a settings file of its own, where the drive
    /// "Mapped" has the id of its native proxy and no runtime licence key.
    /// </summary>
    public class DriveLicenceTests : IClassFixture<DriveLicenceTests.Settings>
    {
        private const string MappedDrive = "Mapped";
        private readonly Settings _settings;

        public DriveLicenceTests(Settings settings)
        {
            _settings = settings;
        }

        [Fact]
        public void InitializationRefusesADriveWithoutLicence()
        {
            var initializer = new ObsarioInitializer(new TestOptions("Unlicensed", Path.GetTempPath()));

            Assert.Throws<KeyNotFoundException>(() => initializer.Initialize());
        }

        [Fact]
        public void WithoutARuntimeKeyTheComponentRefusesToInstall()
        {
            var initializer = new ObsarioInitializer(new TestOptions(MappedDrive, Path.GetTempPath()));

            Assert.Throws<CBFSShellCbshellboostException>(() => initializer.Initialize());
        }

        [Fact]
        public void ProxyLocationProviderFindsTheDrivesProxyBinaries()
        {
            var x64 = ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(ShellDllInformation.ObsarioInformation, _settings.ProxyId, SupportedShellArchitecture.X64);
            var x86 = ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(ShellDllInformation.ObsarioInformation, _settings.ProxyId, SupportedShellArchitecture.X86);
            var options = new TestOptions(MappedDrive, Path.GetTempPath());

            Assert.Throws<FileNotFoundException>(() => new ProxyLocationProvider(options, NoOpLogger.Instance));

            File.WriteAllText(x64.Value, "");
            File.WriteAllText(x86.Value, "");
            try
            {
                var provider = new ProxyLocationProvider(options, NoOpLogger.Instance);

                Assert.Equal(x64.Value, provider.X64ExtensionLocation.Value);
                Assert.Equal(x86.Value, provider.X86ExtensionLocation.Value);
            }
            finally
            {
                File.Delete(x64.Value);
                File.Delete(x86.Value);
            }
        }

        [Fact]
        public void UninstallWithoutLicenceStillGivesTheWorkspaceBackToSearchIndexing()
        {
            var search = new RecordingSearchConfiguration();
            var uninstaller = new ObsarioUninstaller(new TestOptions("Unlicensed", "/work/space"), search, NoOpLogger.Instance);

            uninstaller.Uninstall();

            Assert.Equal(new[] { "/work/space" }, search.Enabled);
        }

        public sealed class Settings : IDisposable
        {
            private readonly string _folder = Path.Combine(Path.GetTempPath(), "vfs-shell-settings-" + Guid.NewGuid().ToString("N"));

            public Settings()
            {
                ProxyId = "test-proxy-" + Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(_folder);
                var exe = Path.Combine(_folder, "Host.exe");
                File.WriteAllText(exe, "");
                File.WriteAllText(exe + ".config",
                    "<?xml version=\"1.0\"?><configuration><appSettings>" +
                    "<add key=\"Obsario.ProxyId." + MappedDrive + "\" value=\"" + ProxyId + "\" />" +
                    "</appSettings></configuration>");
                ExeConfigurationManager.HostExePath = exe;
            }

            public string ProxyId { get; }

            public void Dispose()
            {
                ExeConfigurationManager.HostExePath = null;
                Directory.Delete(_folder, true);
            }
        }

        private sealed class RecordingSearchConfiguration : ISearchConfiguration
        {
            public List<string> Enabled { get; } = new List<string>();

            public void EnableSearchIndexing(FolderPath folder) => Enabled.Add(folder.Value);

            public void DisableSearchIndexing(FolderPath folder)
            {
            }
        }
    }
}
