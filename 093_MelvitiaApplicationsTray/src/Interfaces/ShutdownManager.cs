/*
 * Separates shutdown requests from the code that carries them out. Shutdown packs its four
 * arguments into event args and raises OnShutdown synchronously on the caller's thread; when there
 * are no subscribers, the call does nothing.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Messaging;

namespace Melvitia.Applications.Tray.Interfaces
{
    public class ShutdownManager : IShutdownManager
    {
        // Event raised when Shutdown() is called.
        public event EventHandler<IShutdownManager.ShutdownEventArgs> OnShutdown;

        public void Shutdown(TrayNotifier.PostType postType, Exception exception, string source, bool isManualShutdown)
        {
            OnShutdown?.Invoke(this, new IShutdownManager.ShutdownEventArgs(postType, exception, source, isManualShutdown));
        }
    }
}
