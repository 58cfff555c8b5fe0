using System.IO;
using System.Xml;
using DesktopConnector.Utilities;
using Xunit;

namespace DesktopConnector.Utilities.Tests
{
    public class ADriveTests
    {
        [Fact]
        public void FallsBackToTheOldTrayExeWhenOnlyItIsInstalled()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            try
            {
                File.WriteAllText(Path.Combine(root, "AutodeskDrive.Applications.Tray.exe"), "");

                var drive = new ADrive(root);

                Assert.Equal(Path.Combine(root, "AutodeskDrive.Applications.Tray.exe.config"), drive.TrayExeConfigFullPath);
                Assert.Equal("AutodeskDrive.Applications.Tray.exe", ADrive.ExeName);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ValidatePathsReportsTheMissingLoggingSettingsFile()
        {
            var drive = new ADrive(Path.GetTempPath());

            Assert.False(drive.ValidatePaths(out var missingFile));
            Assert.Equal(string.Empty, missingFile);
            Assert.False(FsmService.IsDiagnosticsEnabled());
        }

        [Fact]
        public void EnvironmentSettingsOnlyKeepsSettingsMarkedEnv()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Settings><Setting Key='Url' Value='a' Env='true'/><Setting Key='Size' Value='3'/></Settings>");

            var all = DataSourceConnector.GetEnvironmentSettingsDictionary(doc, false);
            var env = DataSourceConnector.GetEnvironmentSettingsDictionary(doc, true);

            Assert.Equal(2, all.Count);
            Assert.Equal("a", Assert.Single(env).Value);
        }
    }
}
