using System;
using System.Windows;

namespace Melvitia.Wpf.Utils;

/// <summary>
/// Brings a window in front of the other applications' windows: a window that is activated or shown
/// from the tray is made topmost for a moment, since the shell doesn't always let it come forward.
/// </summary>
public static class WindowUtils
{
    public static void ActivateWithTopMostWorkaroundToBringWindowToFront(this Window window)
    {
        if (window == null)
        {
            throw new ArgumentNullException(nameof(window));
        }

        bool wasTopmost = window.Topmost;
        window.Topmost = true;
        window.Activate();
        window.Topmost = wasTopmost;
    }

    /// <summary>The window is topmost until its content is first rendered; call before showing it.</summary>
    public static void UseTopMostWorkaroundToEnsureWindowBroughtToFrontWhenShown(this Window window)
    {
        if (window == null)
        {
            throw new ArgumentNullException(nameof(window));
        }

        bool wasTopmost = window.Topmost;
        window.Topmost = true;
        window.ContentRendered += RestoreTopmost;

        void RestoreTopmost(object? sender, EventArgs e)
        {
            window.ContentRendered -= RestoreTopmost;
            window.Topmost = wasTopmost;
            window.Activate();
        }
    }
}
