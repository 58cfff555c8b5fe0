using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using LiteDB;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class SyncStoreTreeTests
    {
        private static readonly SyncObjectId Root = new SyncObjectId("root");
        private static readonly DateTimeOffset Time = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero);

        private static SyncStoreLiteDb CreateStore() =>
            new SyncStoreLiteDb(new LiteDB.LiteDatabase(new MemoryStream()), Root, new SyncTreeModelFactory(), new SynchronizationFactory(), NoOpLogger.Instance);

        private static SyncFolder Folder(string id, SyncObjectId parent, string name) =>
            new SyncFolder(new SyncObjectId(id), parent, "meta-" + id, name, Time, Time);

        private static SyncFile File(string id, SyncObjectId parent, string name, long version) =>
            new SyncFile(new SyncObjectId(id), parent, "meta-" + id, name, 10 * version, version, Time, Time);

        private static ObjectHash Commit(ISyncStoreActions store, SyncOperations operations, ObjectHash from, SyncOperations.CreateUpdatedTreeRequest request)
        {
            var response = operations.CreateUpdatedTree(request, store);
            var commit = new SyncStoreCommit("test", from.Value, response.TreeHash.Value);
            ObjectHash hash = store.WriteObject(commit);
            store.SetLocalCommitHash(hash);
            return hash;
        }

        [Fact]
        public void Updated_trees_diff_as_creates_then_a_move_and_a_delete()
        {
            var operations = new SyncOperations();
            using var syncStore = CreateStore();
            using var store = syncStore.LockStore();
            operations.InitStore(store);
            var initial = (ObjectHash)store.GetLocalCommitHash();

            var docs = Folder("docs", Root, "Docs");
            var a = File("a", docs.Id, "a.txt", 1);
            var top = File("top", Root, "top.txt", 1);
            var first = Commit(store, operations, initial, new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { a, top }, new ISyncFolder[] { docs }, Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), initial));

            var created = operations.DiffCommit(initial, first, store);
            Assert.All(created, r => Assert.IsType<DiffRecord.Create>(r));
            Assert.Equal(new[] { "Docs", Path.Combine("Docs", "a.txt"), "top.txt" }, created.Select(r => r.Path.Value).OrderBy(p => p, StringComparer.Ordinal));

            // a.txt leaves Docs for the root under a new name; top.txt is deleted.
            var moved = File("a", Root, "b.txt", 1);
            var second = Commit(store, operations, first, new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { moved }, Array.Empty<ISyncFolder>(), new[] { top.Id }, Array.Empty<SyncObjectId>(), first));

            var changes = operations.DiffCommit(first, second, store);
            var move = Assert.Single(changes.OfType<DiffRecord.Move>());
            Assert.Equal("b.txt", move.Path.Value);
            Assert.Equal(Path.Combine("Docs", "a.txt"), move.PrevPath.Value);
            var delete = Assert.Single(changes.OfType<DiffRecord.Delete>());
            Assert.Equal("top.txt", delete.Path.Value);
            Assert.Empty(changes.OfType<DiffRecord.Create>());
        }

        [Fact]
        public void A_changed_version_is_a_modify_and_a_date_only_change_can_be_filtered()
        {
            var operations = new SyncOperations();
            using var syncStore = CreateStore();
            using var store = syncStore.LockStore();
            operations.InitStore(store);
            var initial = (ObjectHash)store.GetLocalCommitHash();
            var file = File("f", Root, "f.txt", 1);
            var first = Commit(store, operations, initial, new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { file }, Array.Empty<ISyncFolder>(), Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), initial));

            var touched = new SyncFile(file.Id, Root, file.ProviderMetadata, "f.txt", file.Size, file.Version, Time, Time.AddDays(1));
            var filtered = operations.CreateUpdatedTree(new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { touched }, Array.Empty<ISyncFolder>(), Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(),
                new[] { SyncOperations.CreateUpdatedTreeRequest.Option.FilterDateOnlyChanges }, first), store);
            Assert.Equal(store.ReadObject<SyncStoreCommit>(first).Tree, filtered.TreeHash.Value);

            var second = Commit(store, operations, first, new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { File("f", Root, "f.txt", 2) }, Array.Empty<ISyncFolder>(), Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), first));
            Assert.IsType<DiffRecord.Modify>(Assert.Single(operations.DiffCommit(first, second, store)));
        }
        [Fact]
        public void A_file_in_a_subfolder_is_found_by_its_full_path_as_the_engine_takes_it_under_the_workspace()
        {
            var operations = new SyncOperations();
            using var syncStore = CreateStore();
            using (var store = syncStore.LockStore())
            {
                operations.InitStore(store);
                var initial = (ObjectHash)store.GetLocalCommitHash();
                var drawings = Folder("drawings", Root, "Drawings");
                Commit(store, operations, initial, new SyncOperations.CreateUpdatedTreeRequest(
                    new ISyncFile[] { File("plan", drawings.Id, "plan.txt", 1) }, new ISyncFolder[] { drawings }, Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), initial));
            }
            var access = new SyncStoreAccess(DispatchProxy.Create<IRemoteFileSystem, RemoteSyncActivityLoggerTests.Silent>(), new FolderRelativePath(string.Empty),
                new FileSystemId(Root, string.Empty), syncStore, operations, new SyncObjectFactory(), NoOpLogger.Instance);

            // SyncManager takes a placed file's path relative to the workspace, as a created placeholder's notification gives it.
            var workspace = Path.Combine(Path.GetTempPath(), "DC");
            var relative = Autodesk.Common.IO.Directory.RelativePathFromFullPath(workspace, Path.Combine(workspace, "Drawings", "plan.txt"));

            Assert.Equal(new SyncObjectId("plan"), access.GetFileSystemObjectInformation(new RelativePath(relative))?.FileId.UniqueId);
        }

        [Fact]
        public void Items_under_an_unknown_folder_are_orphaned_and_placed_items_are_not()
        {
            var operations = new SyncOperations();
            using var syncStore = CreateStore();
            using var store = syncStore.LockStore();
            operations.InitStore(store);
            var initial = (ObjectHash)store.GetLocalCommitHash();
            var docs = Folder("docs", Root, "Docs");
            var placed = File("placed", docs.Id, "placed.txt", 1);
            var lost = File("lost", new SyncObjectId("nowhere"), "lost.txt", 1);

            var response = operations.CreateUpdatedTree(new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { placed, lost }, new ISyncFolder[] { docs }, Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), initial), store);

            Assert.Equal(new[] { lost.Id }, response.OrphanedObjectIds);
        }

        [Fact]
        public void A_file_in_the_root_folder_is_found_by_its_id_like_a_nested_one()
        {
            var operations = new SyncOperations();
            using var syncStore = CreateStore();
            using var store = syncStore.LockStore();
            operations.InitStore(store);
            var initial = (ObjectHash)store.GetLocalCommitHash();
            var docs = Folder("docs", Root, "Docs");
            var nested = File("nested", docs.Id, "nested.txt", 1);
            var top = File("top", Root, "top.txt", 1);
            var commit = Commit(store, operations, initial, new SyncOperations.CreateUpdatedTreeRequest(
                new ISyncFile[] { nested, top }, new ISyncFolder[] { docs }, Array.Empty<SyncObjectId>(), Array.Empty<SyncObjectId>(), initial));

            var paths = operations.LookupObjectIdsByHash(new[] { nested.Id, top.Id }, commit.Value, store);
            var objects = operations.LookupObjectsById(new[] { nested.Id, top.Id }, commit.Value, store);

            Assert.Equal(new[] { nested.Id, top.Id }, paths.Keys.OrderBy(k => k.Value, StringComparer.Ordinal));
            var found = Assert.IsType<SyncFile>(objects[top.Id]);
            Assert.Equal("top.txt", found.Name);
            Assert.Equal(Root, found.ParentId);
        }
    }
}
