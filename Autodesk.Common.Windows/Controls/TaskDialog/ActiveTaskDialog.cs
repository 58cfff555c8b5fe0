using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>A task dialog while it is shown, as its callback sees it: messages that change it.</summary>
public class ActiveTaskDialog : IWin32Window
{
    private const int WmUser = 0x0400;
    private const int WmSetIcon = 0x0080;
    private const int TdmClickButton = WmUser + 102;
    private const int TdmSetProgressBarMarquee = WmUser + 107;

    public ActiveTaskDialog(IntPtr handle)
    {
        Handle = handle;
    }

    public IntPtr Handle { get; }

    /// <summary>Brings the dialog to the front and gives it the focus.</summary>
    public bool Activate() => SetForegroundWindow(Handle);

    /// <summary>Presses the button as if the user had.</summary>
    public void ClickButton(int buttonId) => SendMessage(Handle, TdmClickButton, new IntPtr(buttonId), IntPtr.Zero);

    /// <summary>Starts or stops the marquee progress bar; <paramref name="speed"/> is the milliseconds between moves.</summary>
    public void SetProgressBarMarquee(bool startMarquee, int speed) =>
        SendMessage(Handle, TdmSetProgressBarMarquee, new IntPtr(startMarquee ? 1 : 0), new IntPtr(speed));

    /// <summary>The icon of the dialog's title bar.</summary>
    public void SetSmallIcon(Icon icon) => SendMessage(Handle, WmSetIcon, IntPtr.Zero, icon?.Handle ?? IntPtr.Zero);

    /// <summary>The icon of the dialog in the task switcher.</summary>
    public void SetBigIcon(Icon icon) => SendMessage(Handle, WmSetIcon, new IntPtr(1), icon?.Handle ?? IntPtr.Zero);

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr window, int message, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr window);
}
