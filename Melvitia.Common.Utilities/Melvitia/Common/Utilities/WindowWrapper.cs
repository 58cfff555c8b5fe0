using System;
using System.Windows;
using System.Windows.Threading;

namespace Melvitia.Common.Utilities;

/// <summary>
/// A WPF window seen as an <see cref="IWindow"/>.
/// </summary>
public sealed class WindowWrapper : IWindow
{
    private readonly Window _window;

    public WindowWrapper(Window window)
    {
        _window = window ?? throw new ArgumentNullException(nameof(window));
    }

    public event EventHandler Closed
    {
        add => _window.Closed += value;
        remove => _window.Closed -= value;
    }

    public bool IsVisible => _window.IsVisible;

    public Dispatcher Dispatcher => _window.Dispatcher;

    public void Show() => _window.Show();

    public bool? ShowDialog() => _window.ShowDialog();

    public void Close() => _window.Close();
}
