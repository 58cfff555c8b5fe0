/*
 * Releases a COM object through the supplied callback when disposed and skips null, so a using
 * declaration can scope cleanup even when a fetch returned nothing.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer;

internal sealed class ShellInteropReleaser : IDisposable
{
    public ShellInteropReleaser(object comObject, Action<object> releaseAction)
    {
        _comObject = comObject;
        _releaseAction = releaseAction;
    }

    public void Dispose()
    {
        if (_comObject is not null)
        {
            _releaseAction(_comObject);
        }
    }

    private readonly object _comObject;
    private readonly Action<object> _releaseAction;
}
