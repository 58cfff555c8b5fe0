using System;

namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// Event args for <see cref="IApplicationEvents.Exiting"/>.
    /// </summary>
    /// <param name="Exception">
    /// The exception that was thrown which caused the application to exit. Null if the exit did not happen due to an exception, e.g. when <see cref="MessageWindow"/> receives WM_ENDSESSION.
    /// </param>
    /// <param name="Source">
    /// Identifies where the exit happened. Generally matches the name of the method that called <see cref="TrayApplicationImplementation.ExitApplication"/>.
    /// </param>
    /// <param name="IsManualExit">
    /// True if this exit was initiated by the user; typically this will cause more user-visible behavior than an automatic exit.
    /// </param>
    public sealed record ExitingEventArgs(Exception? Exception, string Source, bool IsManualExit);
}
