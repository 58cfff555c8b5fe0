using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using CloudFileApi;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Permissions;
using Xunit;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Melvitia.VirtualFileSystem.CloudFileApi.Tests
{
    /// <summary>A remote file arriving in the drive, placed by the notification router.</summary>
    public sealed class LockedRemoteFileTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "locked-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            foreach (var file in Directory.GetFiles(_folder)) File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(_folder, true);
        }

        private sealed class Created : ICreatePlaceholdersResult
        {
            public IReadOnlyDictionary<string, CreatePlaceholderResult> IndividualResults { get; set; }
            public Exception Exception => null;
            public IReadOnlyDictionary<FileSystemPath, Exception> IndividualExceptions { get; } = new Dictionary<FileSystemPath, Exception>();
        }

        [Fact]
        public async Task A_file_locked_by_another_user_is_placed_read_only_with_its_lock()
        {
            // The placeholder stand-in writes the file where the Cloud Files API would place it.
            var placeholders = AnsweringStandIn.Create<IPlaceholderFactory>((nameof(IPlaceholderFactory.CreatePlaceholders), a =>
            {
                var names = ((IReadOnlyCollection<IPlaceholderMetadata>)a[0]).Select(p => p.Name).ToList();
                names.ForEach(n => File.WriteAllText(Path.Combine((string)a[1], n), "plan"));
                return new Created { IndividualResults = names.ToDictionary(n => n, _ => CreatePlaceholderResult.Success) };
            }), (nameof(IPlaceholderFactory.OpenPlaceholder), _ => AnsweringStandIn.Create<IPlaceholder>()));
            var written = new List<IItemAttribute>();
            var properties = AnsweringStandIn.Create<IWriteOnlyCustomPropertyManager>((nameof(IWriteOnlyCustomPropertyManager.UpdateFileLocalStateAsync), a =>
            {
                written.AddRange((IEnumerable<IItemAttribute>)a[1]);
                return Task.CompletedTask;
            }));
            var router = new RemoteFileSystemNotificationRouterCfapi(properties, placeholders, AnsweringStandIn.Create<IEngineSubscriptionRegistration>(),
                new PlaceholderMetadataFactory(), new ReadOnlyFileStatusExecutorFactory(), new Melvitia.Common.Utilities.IO.FileSystem(),
                AnsweringStandIn.Create<IFilePermissionQuery>(), AnsweringStandIn.Create<IPermissionsRecoveryNotifier>(), NoOpLogger.Instance);
            // The lock as the Docs drive reports a document reserved by another user.
            var lockedByAnn = new FileLockInformation(FileLockStatus.LockedByOtherUser, "Ann", DateTimeOffset.UtcNow);
            var file = new RemoteFile(new FileSystemId("d-1", string.Empty), new FileSystemId("f-plans", string.Empty), new FileSystemName("plan.txt"), 4, 1,
                lockedByAnn, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow);

            Assert.True((await router.OnFileCreatedAsync(new FolderPath(_folder), file)).Success);

            Assert.True(File.GetAttributes(Path.Combine(_folder, "plan.txt")).HasFlag(FileAttributes.ReadOnly));
            Assert.Same(lockedByAnn, Assert.Single(written));
        }
    }
}
