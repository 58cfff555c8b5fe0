/*
 * Finds the folder path and selected items of a Windows Explorer window through shell COM interop.
 * The active path checks that the foreground window belongs to a process named explorer and asks
 * that window's thread for its focused control. It then walks the shell window collection for the
 * entry whose browser handle matches and whose tab pane holds the focus. The other path returns
 * the first entry with any selected items. Each COM object fetched is wrapped in a
 * ShellInteropReleaser, so it is released when its scope ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Utilities.Process;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer;

/// <summary>
/// Immutable result that pairs a folder path with the selected items read from the same shell
/// window entry.
/// </summary>
internal sealed record ExplorerSelection(string FolderPath, IReadOnlyList<ShellSelectedItem> SelectedItems);

internal sealed class ExplorerSelectionProvider : IExplorerSelectionProvider
{
    public ExplorerSelectionProvider(IProcessManager processManager, IShellWindowInterop shellInterop)
    {
        _processManager = processManager;
        _shellInterop = shellInterop;
    }

    public ExplorerSelection GetActiveExplorerSelection()
    {
        // Zero means the foreground window is not owned by a process named explorer, so there is
        // no active selection to read.
        IntPtr foregroundHwnd = GetActiveExplorerWindowHandle();
        if (foregroundHwnd == IntPtr.Zero)
        {
            return null;
        }

        // Keyboard focus is tracked per thread, so the focused control must be looked up in the
        // Explorer window's own thread.
        uint explorerThreadId = _shellInterop.GetWindowThreadProcessId(foregroundHwnd, out _);
        IntPtr focusedHwnd = _shellInterop.GetFocusedWindowInThread(explorerThreadId);

        IShellWindows shellWindows = _shellInterop.CreateShellWindows();
        using ShellInteropReleaser _shellWindowsReleaser = new(shellWindows, _shellInterop.ReleaseComObject);

        // The shell windows collection stays alive until this returns, because its releaser is
        // disposed at the end of the method. A matching tab is returned even if its selected items
        // list is empty.
        return FindActiveTabSelection(shellWindows, foregroundHwnd, focusedHwnd);
    }

    /// <summary>
    /// Returns the folder path and selected items of the first open
    /// Explorer window with a valid selection, regardless of whether it is the active window.
    /// </summary>
    public ExplorerSelection GetAnyExplorerSelection()
    {
        IShellWindows shellWindows = _shellInterop.CreateShellWindows();
        using ShellInteropReleaser _shellWindowsReleaser = new(shellWindows, _shellInterop.ReleaseComObject);

        int count = _shellInterop.GetShellWindowCount(shellWindows);
        // Select is lazy, so entries are fetched and released one at a time, and the scan stops at
        // the first window with at least one selected item.
        return Enumerable.Range(0, count)
            .Select(i => GetSelectionFromAnyWindowIndex(shellWindows, i))
            .FirstOrDefault(result => result is not null && result.SelectedItems.Count > 0);
    }

    private ExplorerSelection GetSelectionFromAnyWindowIndex(IShellWindows shellWindows, int index)
    {
        object win = _shellInterop.GetShellWindowItem(shellWindows, index);
        using ShellInteropReleaser _winReleaser = new(win, _shellInterop.ReleaseComObject);
        // The releaser is created before this check and skips null objects, so an empty slot
        // releases nothing.
        if (win is null) return null;

        string folderPath = _shellInterop.GetDocumentFolderPath(win);
        IReadOnlyList<ShellSelectedItem> selectedItems = _shellInterop.GetDocumentSelectedItems(win);
        // Both values are read while win is still alive; its releaser runs only after this return
        // expression is built.
        return new ExplorerSelection(folderPath, selectedItems);
    }

    private ExplorerSelection FindActiveTabSelection(
        IShellWindows shellWindows, IntPtr explorerHwnd, IntPtr focusedHwnd)
    {
        int count = _shellInterop.GetShellWindowCount(shellWindows);
        // Later entries are never fetched once one passes every check in
        // TryGetSelectionFromItemIfActiveTab.
        return Enumerable.Range(0, count)
            .Select(i => GetSelectionFromWindowIndex(shellWindows, i, explorerHwnd, focusedHwnd))
            .FirstOrDefault(result => result is not null);
    }

    private ExplorerSelection GetSelectionFromWindowIndex(
        IShellWindows shellWindows, int index, IntPtr explorerHwnd, IntPtr focusedHwnd)
    {
        object win = _shellInterop.GetShellWindowItem(shellWindows, index);
        using ShellInteropReleaser _winReleaser = new(win, _shellInterop.ReleaseComObject);
        return TryGetSelectionFromItemIfActiveTab(win, explorerHwnd, focusedHwnd);
    }

    private ExplorerSelection TryGetSelectionFromItemIfActiveTab(
        object win, IntPtr explorerHwnd, IntPtr focusedHwnd)
    {
        if (win is null)
        {
            return null;
        }

        // Entries hosted in other Explorer windows are skipped; only those in the foreground
        // window remain.
        if (_shellInterop.GetBrowserHwnd(win) != explorerHwnd)
        {
            return null;
        }

        // A matching browser handle does not yet pick a tab; the focus test keeps only the entry
        // whose tab pane contains the focused control.
        if (!IsActiveTab(win, focusedHwnd))
        {
            return null;
        }

        string folderPath = _shellInterop.GetDocumentFolderPath(win);
        IReadOnlyList<ShellSelectedItem> selectedItems = _shellInterop.GetDocumentSelectedItems(win);
        return new ExplorerSelection(folderPath, selectedItems);
    }

    private IntPtr GetActiveExplorerWindowHandle()
    {
        IntPtr foregroundHwnd = _shellInterop.GetForegroundWindow();
        _shellInterop.GetWindowThreadProcessId(foregroundHwnd, out uint foregroundPid);
        // An unknown PID or null process data yields no window.
        if (!_processManager.AddAndTryGet((int)foregroundPid, out ProcessData data) || data is null)
        {
            return IntPtr.Zero;
        }

        // The comparison ignores case, so "EXPLORER" and "explorer" both pass.
        if (!data.Name.Equals("explorer", StringComparison.OrdinalIgnoreCase))
        {
            return IntPtr.Zero;
        }

        return foregroundHwnd;
    }

    private bool IsActiveTab(object shellWindow, IntPtr focusedHwnd)
    {
        if (focusedHwnd == IntPtr.Zero)
        {
            return false;
        }

        IntPtr tabPaneHwnd = _shellInterop.GetTabPaneHwnd(shellWindow);
        if (tabPaneHwnd == IntPtr.Zero)
        {
            return false;
        }

        // True only when the focused control sits under this entry's tab pane.
        return _shellInterop.IsChild(tabPaneHwnd, focusedHwnd);
    }

    private readonly IProcessManager _processManager;
    private readonly IShellWindowInterop _shellInterop;
}
