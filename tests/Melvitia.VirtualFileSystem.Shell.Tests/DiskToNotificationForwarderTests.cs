using System;
using System.Collections.Concurrent;
using System.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using System.Linq;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.VirtualFileSystem.Shell.ShellNotifications;
using Xunit;

namespace Melvitia.VirtualFileSystem.Shell.Tests
{
    public class DiskToNotificationForwarderTests
    {
        [Fact]
        public void AFileCreatedInTheWorkspaceIsForwardedToTheShell()
        {
            var workspace = Path.Combine(Path.GetTempPath(), "vfs-shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workspace);
            var sender = new RecordingSender();
            var forwarder = new DiskToNotificationForwarder(new TestOptions("Drive", workspace), sender, NoOpLogger.Instance);
            try
            {
                forwarder.Start();
                var file = Path.Combine(workspace, "part.dwg");
                File.WriteAllText(file, "x");

                var deadline = DateTime.UtcNow.AddSeconds(20);
                while (!sender.Sent.Any(s => s.Item1 == SHCNE.SHCNE_CREATE && s.Item2 == file) && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(50);
                }

                Assert.Contains(sender.Sent, s => s.Item1 == SHCNE.SHCNE_CREATE && s.Item2 == file);
            }
            finally
            {
                forwarder.Stop();
                Directory.Delete(workspace, true);
            }
        }

        private sealed class RecordingSender : IRootedShellNotificationSender
        {
            public ConcurrentQueue<Tuple<SHCNE, string>> Sent { get; } = new ConcurrentQueue<Tuple<SHCNE, string>>();

            public void Send(SHCNE eventId, FileSystemPath path, FileSystemPath? newPath = null) => Sent.Enqueue(Tuple.Create(eventId, path.Value));
        }
    }
}
