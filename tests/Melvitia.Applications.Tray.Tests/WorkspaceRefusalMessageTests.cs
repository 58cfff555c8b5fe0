using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Core;
using Melvitia.Core.JobErrorManager.Persistence;
using Melvitia.Core.JobHistorian.Persistence;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Utils;
using Microsoft.Extensions.Options;
using Xunit;
using Resources = Melvitia.Applications.Tray.Properties.Resources;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using ISystem = Melvitia.Common.Utilities.ISystem;
using IInteractive = Melvitia.Common.Contracts.Interfaces.IInteractive;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// Changing the workspace folder: the server core's workspace location manager refuses, and the tray's presenters show
/// the refusal through the tray's result converter, as the tray joins them. The manager's surroundings (file system,
/// settings, drives) are stand-ins; the dialogs are recorded.
/// </summary>
public sealed class WorkspaceRefusalMessageTests
{
    /// <summary>Answers a call from its table by member name; any other call gets its return type's default.</summary>
    public class StandIn : DispatchProxy
    {
        public Dictionary<string, Func<object[], object>> Answers { get; } = new Dictionary<string, Func<object[], object>>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (Answers.TryGetValue(targetMethod.Name, out var answer)) return answer(args);
            if (targetMethod.ReturnType == typeof(Task)) return Task.CompletedTask;
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }
    }

    private static T Make<T>(params (string Member, Func<object[], object> Answer)[] answers)
    {
        var proxy = DispatchProxy.Create<T, StandIn>();
        foreach (var (member, answer) in answers) ((StandIn)(object)proxy).Answers[member] = answer;
        return proxy;
    }

    /// <summary>One user's machine: the current workspace, what the file system answers, and the dialogs shown.</summary>
    private sealed class Machine
    {
        public string Workspace = Path.Combine(Path.GetTempPath(), "Workspace");
        public string Pending = "";
        public string AdminOverride;
        public bool WorkspaceExists = true;
        public Func<string, bool> IsDirectoryEmpty = _ => true;
        public Func<string, DriveType> DriveType = _ => System.IO.DriveType.Fixed;
        public bool IsJunction;
        public string[] InstanceFilesLeft = new string[0];
        public List<(string Title, string Subtitle, string Text)> Shown = new List<(string, string, string)>();

        public WorkspaceLocationManager Manager()
        {
            var logger = Make<ILogger>();
            ((StandIn)(object)logger).Answers["CreateContextLogger"] = _ => logger;
            return new WorkspaceLocationManager(
                Make<IWorkspaceLocationProvider>(("get_WorkspacePath", _ => Workspace)),
                Make<IUserSettings>(("get_UserRequestedWorkspace", _ => Pending), ("set_UserRequestedWorkspace", a => Pending = (string)a[0])),
                Make<IFileSystem>(("DirectoryExists", a => (string)a[0] != Workspace || WorkspaceExists), ("IsReparsePoint", _ => IsJunction)),
                Make<IAnalytics>(),
                logger,
                Make<ISubscriptionManager>(("GetAll", _ => new ISubscription[0])),
                Make<IVirtualFileSystemOperations>(("IsValidDriveWorkspaceLocationAsync", _ => Task.FromResult<string>(null))),
                Make<IFileSystemUtils>(("IsDirectoryEmpty", a => IsDirectoryEmpty((string)a[0])), ("GetPathDriveType", a => DriveType((string)a[0])),
                    ("DeleteDirectoryWithReadOnlyFiles", _ => InstanceFilesLeft)),
                Make<IAdministratorSettings>(("get_AdminOverrideWorkspaceLocation", _ => AdminOverride),
                    ("get_AdminOverrideWorkspaceLocationType", _ => AdminOverride == null ? ConfigurationSettings.RegistryHiveType.None : ConfigurationSettings.RegistryHiveType.HKLM)),
                Options.Create(new JobErrorManagerStorageOptions()),
                Options.Create(new JobHistorianStorageOptions()),
                Make<ISystem>());
        }

        /// <summary>The tray menu's change: the OK/Cancel prompts answer OK only to the first, the folder picker picks <paramref name="folder"/>.</summary>
        public async Task ChangeFromTrayMenuAsync(string folder, bool hasPendingActions = false, bool isOffline = false)
        {
            var manager = Manager();
            var dialogs = Make<IGenericDialogPresenter>(
                ("ShowMessage", a => { Shown.Add(((string)a[0], (string)a[1], (string)a[2])); return null; }),
                ("ShowOkCancelDialog", a => { Shown.Add(((string)a[0], (string)a[1], (string)a[2])); return Shown.Count == 1; }));
            var presenter = new ChangeWorkspaceFromTrayMenuPresenter(manager, dialogs, null, Make<IInteractive>(("SelectFolder", _ => folder)), new WorkspaceLocationResultConverter(manager));
            await presenter.ChangeWorkspaceAsync(hasPendingActions, isOffline);
        }

        public async Task StartAsync()
        {
            var manager = Manager();
            var dialogs = Make<IGenericDialogPresenter>(("ShowMessage", a => { Shown.Add(((string)a[0], (string)a[1], (string)a[2])); return null; }));
            await new ChangeWorkspaceStartupPresenter(manager, dialogs, new WorkspaceLocationResultConverter(manager)).AttemptWorkspaceChangeIfPendingAtStartupAsync(false, false);
        }
    }

    private static string Product => Melvitia.Branding.Properties.Resources.ProductNameShort;

    [Fact]
    public async Task A_change_refused_from_the_tray_menu_shows_why()
    {
        var busy = new Machine();
        await busy.ChangeFromTrayMenuAsync("unused", hasPendingActions: true);
        Assert.Equal((Resources.WorkspaceManagerUnableToChangeTitle, Resources.WorkspaceManagerPendingActionsSubtitle, (string)null), busy.Shown.Single());

        var offline = new Machine();
        await offline.ChangeFromTrayMenuAsync("unused", isOffline: true);
        Assert.Equal(string.Format(Resources.WorkspaceManagerOfflineText, Product), offline.Shown.Single().Text);

        var managed = new Machine { AdminOverride = Path.Combine(Path.GetTempPath(), "Workspace") };
        await managed.ChangeFromTrayMenuAsync("unused");
        Assert.Equal(string.Format(Resources.WorkspaceManagerUnableToChangeAdminImposed, managed.Workspace, Product), managed.Shown.Single().Subtitle);
    }

    [Fact]
    public async Task A_picked_folder_that_is_refused_shows_why()
    {
        var chosen = Path.Combine(Path.GetTempPath(), "Chosen");
        var cases = new (Machine Machine, string Folder, string Subtitle)[]
        {
            (new Machine(), "Relative", Resources.WorkspaceManagerInvalidPathSubtitle),
            (new Machine { DriveType = _ => DriveType.Removable }, chosen, Resources.WorkspaceManagerNotFixedDriveSubtitle),
            (new Machine { DriveType = _ => throw new UnauthorizedAccessException() }, chosen, Resources.WorkspaceManagerAccessDeniedSubtitle),
            (new Machine { DriveType = _ => throw new PathTooLongException() }, chosen, Resources.WorkspaceManagerPathTooLongSubtitle),
            (new Machine { IsJunction = true }, chosen, Resources.WorkspaceManagerDirectoryJunctionSubtitle),
            (new Machine { IsDirectoryEmpty = _ => false }, chosen, Resources.WorkspaceManagerDirectoryNotEmptySubtitle),
        };

        foreach (var (machine, folder, subtitle) in cases)
        {
            await machine.ChangeFromTrayMenuAsync(folder);

            // The prompt to start, then the refusal offering another folder (declined), and the choice is not kept.
            Assert.Equal((Resources.WorkspaceManagerUnableToChangeTitle, subtitle), (machine.Shown[1].Title, machine.Shown[1].Subtitle));
            Assert.Equal(2, machine.Shown.Count);
            Assert.Equal("", machine.Pending);
        }
    }

    [Fact]
    public async Task A_change_refused_at_start_up_shows_why()
    {
        var pending = Path.Combine(Path.GetTempPath(), "Pending");
        var startTitle = string.Format(Resources.WorkspaceManagerUnableToStartTitle, Product);
        var cases = new (Machine Machine, string Title, string Subtitle)[]
        {
            (new Machine { WorkspaceExists = false }, startTitle, string.Format(Resources.WorkspaceManagerUnableToFindLastUsedWorkspaceSubtitle, Product)),
            (new Machine { IsDirectoryEmpty = path => throw new UnauthorizedAccessException(path) }, startTitle,
                string.Format(Resources.WorkspaceManagerUnableToAccessLastUsedWorkspaceSubtitle, Product)),
            (new Machine { Pending = pending, InstanceFilesLeft = new[] { "Instance.xml" } }, Resources.WorkspaceManagerUnableToChangeTitle,
                Resources.WorkspaceManagerUnableToDeleteInstanceXmlSubtitle),
            // An administrator's folder that can't be taken: the administrator's instructions, carrying the refusal.
            (new Machine { AdminOverride = pending, IsDirectoryEmpty = path => path != pending },
                string.Format(Resources.WorkspaceManagerAdminChangeInstructionsTitle, Product),
                string.Format(Resources.WorkspaceManagerAdminChangeInstructionsSubtitle, Product, pending)),
        };

        foreach (var (machine, title, subtitle) in cases)
        {
            await machine.StartAsync();

            Assert.Equal((title, subtitle), (machine.Shown.Single().Title, machine.Shown.Single().Subtitle));
        }
    }
}
