using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Autodesk.Common.Windows.Utils;

/// <summary>
/// Shows dialogs from a process without windows of its own, over a window of another process
/// (the one that asked for the operation): the dialog code runs on its own UI thread with that
/// window as owner, and the call returns when it ends.
/// </summary>
public static class OutOfProcessDialogContext
{
    public enum WindowModality
    {
        /// <summary>The dialog is owned by the parent window and stays above it.</summary>
        ParentWindow,

        /// <summary>As ParentWindow, and the parent window takes no input until the dialog ends.</summary>
        ApplicationModal,
    }

    /// <summary>Runs <paramref name="showDialog"/> with the parent window as owner; its exception is rethrown here.</summary>
    public static void Run(IntPtr parentWindowHandle, WindowModality modality, Action<WindowHandleWrapper> showDialog)
    {
        if (showDialog == null)
            throw new ArgumentNullException(nameof(showDialog));
        ExceptionDispatchInfo? failure = null;
        var thread = new Thread(() =>
        {
            var disabled = modality == WindowModality.ApplicationModal && parentWindowHandle != IntPtr.Zero && !EnableWindow(parentWindowHandle, false);
            try
            {
                showDialog(new WindowHandleWrapper(parentWindowHandle));
            }
            catch (Exception e)
            {
                failure = ExceptionDispatchInfo.Capture(e);
            }
            finally
            {
                if (disabled)
                    EnableWindow(parentWindowHandle, true);
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        failure?.Throw();
    }

    /// <returns>True when the window was disabled before.</returns>
    [DllImport("user32.dll")]
    private static extern bool EnableWindow(IntPtr window, bool enable);
}
