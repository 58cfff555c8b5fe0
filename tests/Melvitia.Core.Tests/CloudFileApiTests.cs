using System;
using System.IO;
using System.Threading;
using Autodesk.Common.IO;
using CloudFileApi;
using Melvitia.Applications.Tray.Tests;
using Vanara.PInvoke;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class CloudFileApiTests
    {
        private sealed class ShellAction : IShellNotifyAction
        {
            private readonly Action _execute;

            public ShellAction(string path, Action execute)
            {
                Path = path;
                _execute = execute;
            }

            public string Path { get; }

            public void Execute(Shell32.SHCNF addFlags) => _execute();
        }

        [Fact]
        public void A_path_in_a_sibling_folder_that_starts_with_a_roots_name_is_outside_the_root()
        {
            var parent = Path.Combine(Path.GetTempPath(), "roots-" + Guid.NewGuid().ToString("N"));
            var root = new FileSystemPath(Path.Combine(parent, "Sync"));
            var roots = new VirtualSyncRoots();
            roots.Add(new VirtualSyncRoot(root, AnsweringStandIn.Create<IFolderMonitor>()));

            Assert.True(roots.IsInVirtualSyncRoot(root));
            Assert.True(roots.IsInVirtualSyncRoot(new FileSystemPath(Path.Combine(parent, "Sync", "plan.dwg"))));
            Assert.False(roots.IsInVirtualSyncRoot(new FileSystemPath(Path.Combine(parent, "Sync2", "plan.dwg"))));
        }

        [Fact]
        public void The_shell_notify_queue_keeps_serving_after_an_action_fails()
        {
            var queue = new ShellNotifyQueue();
            using var served = new ManualResetEventSlim();

            queue.Enqueue(new ShellAction("first", () => throw new InvalidOperationException("The item is gone.")));
            Thread.Sleep(500);
            queue.Enqueue(new ShellAction("second", served.Set));

            Assert.True(served.Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
