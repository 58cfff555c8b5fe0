using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melvitia.Wpf;

/// <summary>Base of view models: raises PropertyChanged for the properties it sets.</summary>
public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>Raises PropertyChanged for the named property.</summary>
    protected void InvokePropertyChangedEvent([CallerMemberName] string? propertyName = null) => OnPropertyChanged(propertyName);

    /// <summary>Stores the value and raises PropertyChanged, unless the value is the one already held.</summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
