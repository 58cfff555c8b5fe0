using System;

namespace Melvitia.Wpf.Utils;

/// <summary>
/// A WPF data binding error, raised so that it is not lost in the trace output.
/// </summary>
public sealed class DataBindingException : Exception
{
    public DataBindingException(string message)
        : base(message)
    {
    }
}
