using System;
using System.Windows.Forms;

namespace Autodesk.Common.Windows.Utils;

/// <summary>A window known only by its handle (possibly another process's), usable as a dialog's owner.</summary>
public sealed class WindowHandleWrapper : IWin32Window
{
    public WindowHandleWrapper(IntPtr handle)
    {
        Handle = handle;
    }

    public IntPtr Handle { get; }
}
