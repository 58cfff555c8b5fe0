using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Scanning;
using Xunit;

namespace Melvitia.Core.Tests
{
    public sealed class WorkspaceScannerDuplicateHandlerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "duplicate-handler-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => System.IO.Directory.Delete(_root, true);

        private static IWorkspaceGatheredFolder Folder(string path, params IWorkspaceGatheredEntity[] children) =>
            AnsweringStandIn.Create<IWorkspaceGatheredFolder>(
                ("get_Name", _ => new FileSystemName(Path.GetFileName(path))),
                ("get_FileSystemPath", _ => new FolderPath(path)),
                ("get_Children", _ => new List<IWorkspaceGatheredEntity>(children)),
                ("get_HasNoStates", _ => true));

        [Fact]
        public void A_winning_file_that_meets_a_same_named_folder_is_moved_into_the_kept_folder()
        {
            var keep = Path.Combine(_root, "Keep");
            var remove = Path.Combine(_root, "Remove");
            System.IO.Directory.CreateDirectory(Path.Combine(keep, "plan"));
            System.IO.Directory.CreateDirectory(remove);
            System.IO.File.WriteAllText(Path.Combine(remove, "plan"), "kept text");
            var file = AnsweringStandIn.Create<IWorkspaceGatheredFile>(
                ("get_Name", _ => new FileSystemName("plan")),
                ("get_FileSystemPath", _ => new FilePath(Path.Combine(remove, "plan"))),
                ("get_IsHydrated", _ => true),
                ("get_IsInSync", _ => true));
            var handler = AnsweringStandIn.Build<WorkspaceScannerDuplicateHandler>(
                new Melvitia.Common.Utilities.IO.FileSystem(), NoOpLogger.Instance);

            // The synced file outranks the plain folder, so the file from the removed folder wins.
            handler.RemoveDuplicateWorkspaceItems(new[]
            {
                new DuplicateToRemove(Folder(keep, Folder(Path.Combine(keep, "plan"))), Folder(remove, file)),
            });

            Assert.Equal("kept text", System.IO.File.ReadAllText(Path.Combine(keep, "plan")));
            Assert.False(System.IO.Directory.Exists(remove));
        }
    }
}
