using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Melvitia.Wpf;

/// <summary>A view model that keeps validation errors per property and tells bindings when they change.</summary>
public abstract class NotifyDataErrorInfoBase : NotifyPropertyChangedBase, INotifyDataErrorInfo
{
    private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    public bool HasErrors => _errors.Count > 0;

    /// <summary>The errors of the property, or of the whole object for a null or empty name.</summary>
    public IEnumerable GetErrors(string? propertyName)
        => string.IsNullOrEmpty(propertyName)
            ? _errors.Values.SelectMany(e => e).ToList()
            : _errors.TryGetValue(propertyName!, out var errors) ? errors.ToList() : new List<string>();

    protected void AddError(string propertyName, string error)
    {
        if (!_errors.TryGetValue(propertyName, out var errors))
        {
            errors = new List<string>();
            _errors.Add(propertyName, errors);
        }

        if (!errors.Contains(error))
        {
            errors.Add(error);
            OnErrorsChanged(propertyName);
        }
    }

    protected void ClearErrors(string propertyName)
    {
        if (_errors.Remove(propertyName))
        {
            OnErrorsChanged(propertyName);
        }
    }

    private void OnErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        OnPropertyChanged(nameof(HasErrors));
    }
}
