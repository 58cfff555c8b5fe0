using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace Autodesk.Common.Windows.Win32.NativeHelpers;

/// <summary>Reading top-level and child windows.</summary>
public static class Windows
{
    private const string MdiClientClass = "MDIClient";
    private const int SwRestore = 9;

    private delegate bool EnumWindowsProc(IntPtr window, IntPtr data);

    private const int GwlStyle = -16;
    private const int WsSysMenu = 0x00080000;

    /// <summary>Hides the window's title-bar buttons, the close button among them, by removing its system menu.</summary>
    public static void HideCloseButton(IntPtr window) =>
        SetWindowLong(window, GwlStyle, GetWindowLong(window, GwlStyle) & ~WsSysMenu);

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr window, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr window, int index, int newLong);

    /// <summary>The window's title; empty when it has none.</summary>
    public static string GetWindowText(IntPtr window)
    {
        var length = GetWindowTextLength(window);
        if (length <= 0)
            return string.Empty;
        var text = new StringBuilder(length + 1);
        NativeGetWindowText(window, text, text.Capacity);
        return text.ToString();
    }

    /// <summary>The document windows of an MDI program: the children of the MDI client area of its main window.</summary>
    public static IEnumerable<IntPtr> GetChildWindowHandlesForMdiApplication(IntPtr mainWindow)
    {
        var client = FindWindowEx(mainWindow, IntPtr.Zero, MdiClientClass, null);
        return client == IntPtr.Zero ? new List<IntPtr>() : ChildrenOf(client);
    }

    /// <summary>
    /// The document windows of an MDI program whose top-level windows don't share a parent: the
    /// children of the MDI client area of each of the process's visible top-level windows.
    /// </summary>
    public static IEnumerable<IntPtr> GetWindowHandlesForMdiApplicationWithNoCommonParent(int processId)
    {
        var result = new List<IntPtr>();
        EnumWindows((window, _) =>
        {
            GetWindowThreadProcessId(window, out var owner);
            if (owner == processId && IsWindowVisible(window))
                result.AddRange(GetChildWindowHandlesForMdiApplication(window));
            return true;
        }, IntPtr.Zero);
        return result;
    }

    /// <summary>Brings a window to the front, restoring it first when it is minimized.</summary>
    public static void BringToFront(IntPtr window)
    {
        if (window == IntPtr.Zero)
            return;
        if (IsIconic(window))
            ShowWindow(window, SwRestore);
        SetForegroundWindow(window);
    }

    private static List<IntPtr> ChildrenOf(IntPtr parent)
    {
        var children = new List<IntPtr>();
        for (var child = FindWindowEx(parent, IntPtr.Zero, null, null); child != IntPtr.Zero; child = FindWindowEx(parent, child, null, null))
            children.Add(child);
        return children;
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowTextLength(IntPtr window);

    [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode)]
    private static extern int NativeGetWindowText(IntPtr window, StringBuilder text, int maxCount);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string? className, string? windowName);

    [DllImport("user32.dll")]
    private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr data);

    [DllImport("user32.dll")]
    private static extern int GetWindowThreadProcessId(IntPtr window, out int processId);

    [DllImport("user32.dll")]
    private static extern bool IsWindowVisible(IntPtr window);

    [DllImport("user32.dll")]
    private static extern bool IsIconic(IntPtr window);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr window, int command);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr window);
}
