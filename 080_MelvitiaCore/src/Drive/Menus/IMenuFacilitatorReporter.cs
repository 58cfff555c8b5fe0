/*
 * Exposes an event raised when a menu command execution is attempted.
 */
using System;

namespace Melvitia.Core.Drive.Menus
{
    internal interface IMenuFacilitatorReporter
    {
        event EventHandler<MenuCommandExecutionAttemptedEventArgs> MenuCommandExecutionAttempted;
    }
}
