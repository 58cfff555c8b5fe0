using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.CloudFileApi;
using Xunit;
using static Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The engine refuses to move a folder into another subscription and the tray tells the user why.</summary>
public class MoveBetweenSubscriptionsNotificationTests
{
    private sealed class RecordingToasts : ICommonWindowsDotNetFrameworkFactory, IToastContentBuilder
    {
        public List<string> Shown { get; } = new();

        public IToastContentBuilder CreateToastContentBuilder() => this;

        public IToastContentBuilder AddText(string text)
        {
            Shown.Add(text);
            return this;
        }

        public IToastContentBuilder AddAttributionText(string text)
        {
            Shown.Add(text);
            return this;
        }

        public void Show()
        {
        }
    }

    [Fact]
    public void A_folder_moved_into_another_subscription_stays_and_the_user_is_notified()
    {
        var dispatcher = AnsweringStandIn.Create<IVirtualFileSystemDispatcher>(
            (nameof(IVirtualFileSystemDispatcher.ShouldAllowMove), _ => true),
            (nameof(IVirtualFileSystemDispatcher.GetSubscriptionFolderPath), args => new FolderRelativePath(((FileSystemPath)args[0]).Value.Split('\\')[2])));
        var toasts = new RecordingToasts();
        var callbacks = new EngineCallbacks(NoOpLogger.Instance, null, null, dispatcher, null, null, null, null,
            new DesktopNotificationService(toasts), null, null, null, null, null, null);

        Assert.False(callbacks.ShouldMove(@"C:\Workspace\ProjectA\Drawings", @"C:\Workspace\ProjectB\Drawings"));

        Assert.Equal(new[] { ErrorNotification_MoveBetweenSubs_Title, ErrorNotification_MoveBetweenSubs_Body, ErrorNotification_MoveBetweenSubs_Attribution }, toasts.Shown);
    }
}
