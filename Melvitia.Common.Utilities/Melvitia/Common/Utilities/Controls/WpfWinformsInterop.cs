using System.Windows;
using System.Windows.Forms.Integration;

namespace Melvitia.Common.Utilities.Controls;

public static class WpfWinformsInterop
{
    /// <summary>
    /// Lets a WPF window opened from the Windows Forms message loop of the tray receive keyboard
    /// input (it gets the Windows Forms message filter). Returns the window.
    /// </summary>
    public static T SetupWpfWindowToHostInWinforms<T>(this T window)
        where T : Window
    {
        ElementHost.EnableModelessKeyboardInterop(window);
        return window;
    }
}
