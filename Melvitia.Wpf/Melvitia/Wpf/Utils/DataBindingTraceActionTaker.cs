using System;
using System.Diagnostics;
using System.Text;

namespace Melvitia.Wpf.Utils;

/// <summary>
/// Listens to WPF data binding traces of at least the given level and hands each message to an
/// action, until disposed.
/// </summary>
public sealed class DataBindingTraceActionTaker : TraceListener
{
    private readonly Action<string> _action;
    private readonly SourceLevels _previousLevel;
    private readonly StringBuilder _pending = new StringBuilder();

    public DataBindingTraceActionTaker(SourceLevels level, Action<string> action)
    {
        _action = action ?? throw new ArgumentNullException(nameof(action));
        var source = PresentationTraceSources.DataBindingSource;
        _previousLevel = source.Switch.Level;
        source.Switch.Level = level;
        source.Listeners.Add(this);
    }

    public override void Write(string? message) => _pending.Append(message);

    public override void WriteLine(string? message)
    {
        _pending.Append(message);
        var text = _pending.ToString();
        _pending.Clear();
        _action(text);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            var source = PresentationTraceSources.DataBindingSource;
            source.Listeners.Remove(this);
            source.Switch.Level = _previousLevel;
        }

        base.Dispose(disposing);
    }
}
