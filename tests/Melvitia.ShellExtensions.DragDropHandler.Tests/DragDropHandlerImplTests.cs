using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Autodesk.DesktopConnector.API;
using Autodesk.DesktopConnector.API.Contracts;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.DesktopConnectorAPIClient;
using Melvitia.ShellExtensions.DragDropHandler;
using Melvitia.ShellExtensions.DragDropHandler.Interop;
using Vanara.PInvoke;
using Xunit;
using static Vanara.PInvoke.Shell32;
using static Vanara.PInvoke.User32;

namespace Melvitia.ShellExtensions.DragDropHandler.Tests;

public sealed class DragDropHandlerImplTests : IDisposable, IClassFixture<DisplayFixture>
{
    private sealed class Command : ICommand
    {
        public Command(string name) => Name = name;
        public string Name { get; }
    }

    private sealed class ItemId : IItemId
    {
    }

    /// <summary>A connector that knows one cloud folder and offers the given drop commands on it.</summary>
    private sealed class Connector : IDesktopConnectorServiceFactory, IDesktopConnectorService
    {
        public string CloudFolder = "";
        public readonly IItemId FolderId = new ItemId();
        public List<ICommand> Commands = new();
        public bool Fail;
        public readonly TaskCompletionSource<(ICommand Command, IItemId Container, bool Move)> Executed = new();

        public IDesktopConnectorService Create() => this;

        public IItemId? GetCloudItemId(string path)
        {
            if (Fail) throw new ApiException("unreachable", new InvalidOperationException());
            return path == CloudFolder ? FolderId : null;
        }

        public IEnumerable<ICommand> GetDropCommands(IItemId container, IEnumerable<string> filePaths) => Commands;

        public void ExecuteDropCommandWithMoveEffect(ICommand command, IItemId container, IEnumerable<string> filePaths, bool moveFiles) =>
            Executed.TrySetResult((command, container, moveFiles));

        public void Dispose()
        {
        }
    }

    private readonly Connector _connector = new();
    private readonly DragDropHandlerImpl _handler;
    private readonly IntPtr _folderPidl;
    private readonly HMENU _menu = CreatePopupMenu();

    public DragDropHandlerImplTests()
    {
        _connector.CloudFolder = "/drives/cloud/Project A";
        _folderPidl = Marshal.StringToHGlobalUni(_connector.CloudFolder);
        _handler = new DragDropHandlerImpl(new DragDropInteropHelper(new Shell32Wrapper(), new User32Wrapper()), _connector, new Melvitia.Common.Utilities.Tasks.TaskFactory());
    }

    public void Dispose() => Marshal.FreeHGlobal(_folderPidl);

    private static string MenuText(HMENU menu, uint position)
    {
        var info = new MENUITEMINFO(0, null, default, default) { fMask = MenuItemInfoMask.MIIM_STRING };
        Assert.True(GetMenuItemInfo(menu, position, true, ref info));
        var buffer = new MENUITEMINFO(0, new string(' ', (int)info.cch + 1), default, default) { fMask = MenuItemInfoMask.MIIM_STRING | MenuItemInfoMask.MIIM_STATE | MenuItemInfoMask.MIIM_ID };
        buffer.cch = info.cch + 1;
        Assert.True(GetMenuItemInfo(menu, position, true, ref buffer));
        return buffer.dwTypeData.ToString()! + (buffer.fState.HasFlag(MenuItemState.MFS_DEFAULT) ? " (default)" : "") + " #" + buffer.wID;
    }

    [Fact]
    public void Dropping_on_a_cloud_folder_offers_the_connector_s_commands_with_the_first_as_default()
    {
        _connector.Commands = new List<ICommand> { new Command("Upload"), new Command("Upload and lock") };
        _handler.Initialize(_folderPidl, IntPtr.Zero, IntPtr.Zero);

        var result = _handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_NORMAL);

        Assert.Equal("/drives/cloud/Project A", _handler.FolderPath);
        Assert.Equal(3, result.Code);
        Assert.Equal(2, GetMenuItemCount(_menu));
        // Each item goes in at the same position, so the later command ends up above the earlier one.
        Assert.Equal("Upload and lock #101", MenuText(_menu, 0));
        Assert.Equal("Upload (default) #100", MenuText(_menu, 1));
    }

    [Fact]
    public void Invoking_a_command_by_its_offset_runs_it_on_the_folder()
    {
        var upload = new Command("Upload");
        _connector.Commands = new List<ICommand> { upload };
        _handler.Initialize(_folderPidl, IntPtr.Zero, IntPtr.Zero);
        _handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_NORMAL);

        var invoke = new CMINVOKECOMMANDINFOEX { cbSize = (uint)Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX)), lpVerb = 0 };
        Assert.Equal(HRESULT.S_OK, _handler.InvokeCommand(in invoke));

        Assert.True(_connector.Executed.Task.Wait(TimeSpan.FromSeconds(30)));
        Assert.Same(upload, _connector.Executed.Task.Result.Command);
        Assert.Same(_connector.FolderId, _connector.Executed.Task.Result.Container);
        Assert.False(_connector.Executed.Task.Result.Move);
    }

    [Fact]
    public void Invoking_an_unknown_command_fails()
    {
        _connector.Commands = new List<ICommand> { new Command("Upload") };
        _handler.Initialize(_folderPidl, IntPtr.Zero, IntPtr.Zero);
        _handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_NORMAL);

        var invoke = new CMINVOKECOMMANDINFOEX { cbSize = (uint)Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX)), lpVerb = 5 };

        Assert.ThrowsAny<COMException>(() => _handler.InvokeCommand(in invoke));
    }

    [Fact]
    public void No_commands_for_a_folder_outside_the_cloud_for_a_default_only_request_or_when_the_connector_fails()
    {
        _connector.Commands = new List<ICommand> { new Command("Upload") };
        var other = Marshal.StringToHGlobalUni("/home/user/Documents");
        try
        {
            _handler.Initialize(other, IntPtr.Zero, IntPtr.Zero);
            Assert.True(_handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_NORMAL).Succeeded);
        }
        finally
        {
            Marshal.FreeHGlobal(other);
        }

        _handler.Initialize(_folderPidl, IntPtr.Zero, IntPtr.Zero);
        Assert.True(_handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_DEFAULTONLY).Succeeded);

        _connector.Fail = true;
        Assert.True(_handler.QueryContextMenu(_menu, 0, 100, 200, CMF.CMF_NORMAL).Succeeded);
        Assert.Equal(0, GetMenuItemCount(_menu));
    }
}
