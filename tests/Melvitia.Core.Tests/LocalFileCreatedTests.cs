using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using Xunit;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core.Tests
{
    public class LocalFileCreatedTests
    {
        [Fact]
        public void A_new_file_saved_into_a_project_subfolder_is_an_upload_of_its_own_name()
        {
            var root = new SyncObjectId("root");
            var operations = new SyncOperations();
            using var store = new SyncStoreLiteDb(new LiteDB.LiteDatabase(new MemoryStream()), root, new SyncTreeModelFactory(), new SynchronizationFactory(), NoOpLogger.Instance);
            using (var actions = store.LockStore())
                operations.InitStore(actions);
            var access = new SyncStoreAccess(DispatchProxy.Create<IRemoteFileSystem, RemoteSyncActivityLoggerTests.Silent>(), new FolderRelativePath(Path.Combine("Docs hub", "Tower")),
                new FileSystemId("root", "r"), store, operations, new SyncObjectFactory(), NoOpLogger.Instance);
            access.AddLocalFolder(new ExecutionContext(), new FolderRelativePath(string.Empty), new FileSystemName("Project Files"), new FileSystemId("folder", "f"));

            // the engine takes the saved file's path under the subscription's folder, as the file-system notification gives it
            var project = Path.Combine(Path.GetTempPath(), "DC", "ACCDocs", "Docs hub", "Tower");
            var relative = Directory.TryGetRelativePathFromFullPath(project, Path.Combine(project, "Project Files", "new-note.txt"));
            access.AddLocalFile(new ExecutionContext(), new FileRelativePath(relative), 10, System.DateTime.UtcNow, System.DateTime.UtcNow, new FileSystemId("file", "n"));

            var uploads = access.CalculateChanges().ChangesToRemote.OfType<DiffRecord.Create>().Select(c => c.Object.SyncObject.Name);
            Assert.Equal(new[] { "Project Files", "new-note.txt" }, uploads.OrderBy(n => n, System.StringComparer.Ordinal));
        }
    }
}
