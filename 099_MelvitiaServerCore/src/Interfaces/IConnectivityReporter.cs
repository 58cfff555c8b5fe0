using System;
using Melvitia.Server.Core.Service;

namespace Melvitia.Common.Contracts.Interfaces
{
    /// <summary>
    /// Kept beside ConnectivityStateChangedEventArgs, which its event carries, so the contracts
    /// library need not reference the server core.
    /// </summary>
    public interface IConnectivityReporter
    {
        event EventHandler<ConnectivityStateChangedEventArgs> ConnectivityStateChanged;

        bool IsOnline();
    }
}
