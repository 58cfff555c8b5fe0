using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.ShellBoost;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.VirtualFileSystem.Contracts;
using Xunit;
using static Melvitia.Applications.Tray.Properties.Resources;
using CoreResources = Melvitia.Core.Properties.Resources;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>An implicit lock refused by the engine for a long path: the tray's drive error handler tells the user why.</summary>
public class ImplicitLockLongPathMessageTests
{
    [Fact]
    public void An_implicit_lock_refused_for_a_long_path_shows_the_long_path_message_with_the_files_name()
    {
        EventHandler<LockFailureEventArgs>? lockFailed = null;
        var drive = AnsweringStandIn.Create<IMountedDrive>(
            ("add_" + nameof(IMountedDrive.LockFailed), args => lockFailed = (EventHandler<LockFailureEventArgs>)args[0]));
        var shown = new List<(string? Title, string Text)>();
        var interactive = AnsweringStandIn.Create<IInteractive>(
            (nameof(IInteractive.ShowMessage), args => { shown.Add(((string?)args[1], (string)args[2])); return null!; }));
        new DriveErrorHandlerFactory(interactive, AnsweringStandIn.Create<IDesktopNotificationService>()).CreateErrorHandlerForDrive(drive);

        // The failure 080's SyncManager.LockFileAsync raises for a path longer than 260 characters.
        var path = new FilePath(Path.Combine(Path.GetTempPath(), "Workspace", new string('f', 100), new string('g', 100), new string('h', 60), "drawing.dwg"));
        var exception = new ExpectedIOException(IOErrorCode.FolderNotReachable, null,
            string.Format(CultureInfo.CurrentCulture, CoreResources.LockLongPathErrorDescription, new FileInfo(path.Value).Name),
            "Can not lock file due to long path. Implicit=True");
        lockFailed!(null, new LockFailureEventArgs(path, exception, isImplicit: true));

        Assert.Equal(new[] { ((string?)ImplicitLockLongPathFailureTitle, string.Format(CultureInfo.InvariantCulture, CoreResources.LockLongPathErrorDescription, "drawing.dwg")) }, shown);
    }
}
