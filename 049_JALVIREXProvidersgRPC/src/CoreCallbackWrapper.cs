/*
 * Implements the core callback contract by sending a gRPC call over the channel from the callback
 * channel provider.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.gRPC.Interfaces;
using JALVIREX.AddIns.Protobufs;
using static JALVIREX.AddIns.Protobufs.CoreCallback;

namespace JALVIREX.Providers.gRPC
{
    public sealed class CoreCallbackWrapper : ICoreCallback
    {
        public CoreCallbackWrapper(ICallbackChannelProvider callbackChannelProvider)
        {
            _callback = new CoreCallbackClient(callbackChannelProvider.Channel);
        }

        public void StartupComplete()
        {
            // The call carries no data, so an empty protobuf message is sent.
            _callback.StartupComplete(new JALVIREX.AddIns.Protobufs.Empty());
        }

        private readonly CoreCallbackClient _callback;
    }
}
