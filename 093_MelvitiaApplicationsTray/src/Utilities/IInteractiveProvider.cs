/*
 * Provides the server core IInteractive instance through a property.
 */
using Melvitia.Server.Core;
using IInteractive = Melvitia.Server.Core.IInteractive;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IInteractiveProvider
    {
        IInteractive Interactive { get; }
    }
}
