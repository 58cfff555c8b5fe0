using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using CloudFileApi;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.VirtualFileSystem.CloudFileApi.Tests
{
    /// <summary>Placeholders told of a user's change or of a finished sync.</summary>
    public sealed class PlaceholderNotificationTests
    {
        private static readonly string Workspace = Path.Combine(Path.GetTempPath(), "ws-" + Guid.NewGuid().ToString("N"));

        private static IPlaceholderFactory Opening(PlaceholderAttributes attributes, List<string> calls) =>
            AnsweringStandIn.Create<IPlaceholderFactory>((nameof(IPlaceholderFactory.OpenPlaceholder), _ => AnsweringStandIn.Create<IPlaceholder>(
                (nameof(IPlaceholder.GetPlaceholderAttributes), _ => attributes),
                (nameof(IPlaceholder.DehydratePlaceholderAsync), _ => { calls.Add("dehydrate"); return Task.CompletedTask; }))));

        [Fact]
        public async Task A_new_file_the_engine_does_not_track_yet_is_queued_for_create()
        {
            var path = Path.Combine(Workspace, "notes.txt");
            var queued = new List<string>();
            var dispatcher = AnsweringStandIn.Create<IVirtualFileSystemDispatcher>((nameof(IVirtualFileSystemDispatcher.QueueCreateFile), a =>
            {
                queued.Add(((FilePath)a[1]).Value);
                return null;
            }));
            var callbacks = AnsweringStandIn.Build<EngineCallbacks>(NoOpLogger.Instance, dispatcher, Opening(PlaceholderAttributes.None, new List<string>()));
            var modified = AnsweringStandIn.Create<IModifiedFileSystemNotification>(
                ("get_" + nameof(IFileSystemNotification.Path), _ => path), ("get_" + nameof(IFileSystemNotification.Name), _ => "notes.txt"));

            await callbacks.NotifyFilesystemChangedAsync(modified);

            Assert.Equal(new[] { path }, queued);
        }

        [Theory]
        [InlineData(PlaceholderAttributes.Pinned, false)]
        [InlineData(PlaceholderAttributes.Unpinned, true)]
        public void An_in_sync_file_is_freed_only_when_the_user_unpinned_it(PlaceholderAttributes pin, bool freed)
        {
            EventHandler<FileSystemItemSyncedEventArgs> synced = null;
            var events = AnsweringStandIn.Create<IFileSystemItemSyncedEventManager>(
                ("add_" + nameof(IFileSystemItemSyncedEventManager.FileSystemItemSynced), a => synced = (EventHandler<FileSystemItemSyncedEventArgs>)a[0]));
            var settings = AnsweringStandIn.Create<IDriveSettings>(("get_" + nameof(IDriveSettings.WorkspaceLocation), _ => new FolderPath(Workspace)));
            var calls = new List<string>();
            using (AnsweringStandIn.Build<SyncCompletionRouterCfapi>(NoOpLogger.Instance, events, settings,
                Opening(pin | PlaceholderAttributes.Placeholder | PlaceholderAttributes.InSync, calls)))
            {
                synced(this, new FileSystemItemSyncedEventArgs(new FileSystemPath(Path.Combine(Workspace, "plan.dwg")), new FileSystemId("f-1", string.Empty), true));
            }

            Assert.Equal(freed, calls.Contains("dehydrate"));
        }
    }
}
