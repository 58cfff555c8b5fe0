using System;
using System.IO;
using File = System.IO.File;
using System.Text;
using Autodesk.Common.IO;
using Melvitia.ShellBoost;
using Xunit;

namespace Melvitia.ShellBoost.Tests
{
    public class FileAndLocatorTests
    {
        [Fact]
        public void ContentReadsAFileAnotherWriterHoldsOpen()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, "hello");
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                using (var content = new ReadOnlyAndSharedFileShellContent(path))
                {
                    var buffer = new byte[16];
                    var read = content.Read(buffer, buffer.Length);

                    Assert.Equal("hello", Encoding.UTF8.GetString(buffer, 0, read));
                    Assert.False(content.GetContentStream().CanWrite);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StaticLocatorFallsBackToTheBackupWhenThePrebuiltBinariesAreMissing()
        {
            var backup = new RecordingLocator();
            var locator = new ShellNamespaceExtensionLocatorStatic(null, backup);
            var driveId = Guid.NewGuid();

            var info = locator.LocateNamespaceExtensions(driveId, "NoSuchDrive" + driveId.ToString("N"), null);

            Assert.Same(backup.Result, info);
            Assert.Equal(driveId, backup.DriveId);
        }

        [Fact]
        public void StaticIdsAndBinaryNamesFollowTheDriveName()
        {
            var id = Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.CreateStaticGuidFromDriveName("Drive");
            var location = Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.GetStaticDriveDllLocation(
                Melvitia.Common.Shell.ShellDllInformation.ShellBoostInformation, "Drive", SupportedShellArchitecture.X86);

            Assert.Equal(id, Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.CreateStaticGuidFromDriveName("Drive"));
            Assert.NotEqual(id, Melvitia.Common.Shell.ShellNamespaceExtensionUtilities.CreateStaticGuidFromDriveName("Other"));
            Assert.Equal("MelvitiaShellBoost." + id + ".x86.dll", Path.GetFileName(location.Value));
        }

        private sealed class RecordingLocator : IShellNamespaceExtensionLocator
        {
            public ShellNamespaceExtensionInfo Result { get; } = new ShellNamespaceExtensionInfo();

            public Guid DriveId { get; private set; }

            public ShellNamespaceExtensionInfo LocateNamespaceExtensions(Guid driveId, string driveName, FilePath driveIconPath)
            {
                DriveId = driveId;
                return Result;
            }
        }
    }
}
