/*
 * Event data that carries a new connectivity state and a flag for forced offline mode; the
 * constructor sets both, and their private setters keep them fixed after that.
 */
using System;
using Melvitia.Common.Utilities.Net;

namespace Melvitia.Server.Core.Service
{
    public class ConnectivityStateChangedEventArgs : EventArgs
    {
        public ConnectivityState NewConnectivityState { get; private set; }
        public bool IsForcedOffline { get; private set; }

        public ConnectivityStateChangedEventArgs(ConnectivityState newConnectivityState, bool isForcedOffline)
        {
            NewConnectivityState = newConnectivityState;
            IsForcedOffline = isForcedOffline;
        }
    }
}
