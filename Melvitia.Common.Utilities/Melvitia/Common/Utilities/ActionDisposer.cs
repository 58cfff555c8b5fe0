using System;
using System.Threading;

namespace Melvitia.Common.Utilities;

/// <summary>
/// Runs an action when disposed, once, whoever disposes it first. reverse names the order in
/// which a disposer undoes its work; with the single action it holds the order is that action.
/// </summary>
public sealed class ActionDisposer : IDisposable
{
    private Action? _action;

    public ActionDisposer(Action action, bool reverse = false)
    {
        _action = action ?? throw new ArgumentNullException(nameof(action));
        Reverse = reverse;
    }

    public bool Reverse { get; }

    public void Dispose() => Interlocked.Exchange(ref _action, null)?.Invoke();
}
