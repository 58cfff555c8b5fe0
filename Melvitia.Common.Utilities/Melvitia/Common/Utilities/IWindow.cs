using System;
using System.Windows.Threading;

namespace Melvitia.Common.Utilities;

/// <summary>
/// A window that callers show, wait on and close without depending on its UI framework.
/// </summary>
public interface IWindow
{
    event EventHandler Closed;

    bool IsVisible { get; }

    Dispatcher Dispatcher { get; }

    void Show();

    bool? ShowDialog();

    void Close();
}
