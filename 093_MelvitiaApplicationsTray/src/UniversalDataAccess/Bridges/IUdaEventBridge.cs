/*
 * Disposable message bridge: each bridge names its UdaPostMessageType, raises typed UdaPostMessage
 * events, and can publish its current state on demand.
 */
using System;

namespace Melvitia.Applications.Tray.UniversalDataAccess.Bridges
{
    internal enum UdaPostMessageType
    {
        DetailsPanel,
    }

    internal interface IUdaEventBridge<TMessage> : IDisposable
    {
        UdaPostMessageType MessageType { get; }
        event EventHandler<TMessage> UdaPostMessage;
        void PublishCurrentState();
    }
}
