using System;
using Melvitia.Server.Core.Messaging;

namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// Asks for the application's shutdown; subscribers of OnShutdown do the teardown.
    /// </summary>
    public interface IShutdownManager
    {
        event EventHandler<ShutdownEventArgs> OnShutdown;

        void Shutdown(TrayNotifier.PostType postType, Exception exception, string source, bool isManualShutdown);

        public sealed class ShutdownEventArgs : EventArgs
        {
            public ShutdownEventArgs(TrayNotifier.PostType postType, Exception exception, string source, bool isManualShutdown)
            {
                PostType = postType;
                Exception = exception;
                Source = source;
                IsManualShutdown = isManualShutdown;
            }

            public TrayNotifier.PostType PostType { get; }

            public Exception Exception { get; }

            public string Source { get; }

            public bool IsManualShutdown { get; }
        }
    }
}
