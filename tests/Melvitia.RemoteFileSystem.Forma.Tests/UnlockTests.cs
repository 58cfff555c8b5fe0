using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.Server;
using Xunit;

namespace Melvitia.RemoteFileSystem.Forma.Tests
{
    /// <summary>Unlocking a file on the Forma drive, against a data-management client that reports the file's lock.</summary>
    public sealed class UnlockTests
    {
        private static readonly FileSystemId FileId = new FileSystemId("f1", string.Empty);

        private static RemoteFile File(FileLockStatus status) =>
            new RemoteFile(new FileSystemId("d1", string.Empty), FileId, new FileSystemName("plan.dwg"), 4, 1,
                new FileLockInformation(status, "owner", DateTimeOffset.UtcNow), DateTimeOffset.UtcNow, DateTimeOffset.UtcNow);

        private static async Task<bool> UnreserveSentAsync(FileLockStatus status)
        {
            bool unreserved = false;
            var forgeDm = AnsweringStandIn.Create<IForgeDmClientExtended>(
                (nameof(IForgeDmClientExtended.GetFileAsync), _ => Task.FromResult(File(status))),
                (nameof(IForgeDmClientExtended.UnReserveItemAsync), _ => { unreserved = true; return Task.FromResult(File(FileLockStatus.Unlocked)); }));
            var fileSystem = AnsweringStandIn.Build<RemoteFileSystem>(forgeDm, NoOpLogger.Instance);

            await fileSystem.UnlockFileAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, FileId, false, CancellationToken.None);
            return unreserved;
        }

        [Fact]
        public async Task UnlockSendsTheUnreserveOnlyForTheUsersOwnLock()
        {
            Assert.True(await UnreserveSentAsync(FileLockStatus.LockedByMe));
            Assert.False(await UnreserveSentAsync(FileLockStatus.Unlocked));
            Assert.False(await UnreserveSentAsync(FileLockStatus.LockedByOtherUser));
        }
    }
}
