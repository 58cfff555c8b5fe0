using System;
using System.Windows.Controls;

namespace Melvitia.Wpf;

/// <summary>A screen part: a view model and the control that shows it.</summary>
public interface IViewModelUserControl : IDisposable
{
    string Name { get; }

    NotifyPropertyChangedBase ViewModel { get; }

    UserControl CreateControl();
}
