using System;
using Grpc.Core;
using gRPCDotNetNamedPipes.Contracts;
using JALVIREX.Providers.gRPC.Interfaces;

namespace JALVIREX.AddInProcess.Common
{
    /// <summary>
    /// The channel to the host's callback pipe, opened on first use.
    /// </summary>
    internal sealed class CallbackChannelProvider : ICallbackChannelProvider
    {
        private readonly Lazy<CallInvoker> _channel;

        public CallbackChannelProvider(IPipeInfo pipeInfo, IGRPCDotNetNamedPipesFactory namedPipesFactory)
        {
            _channel = new Lazy<CallInvoker>(() => namedPipesFactory.CreateNamedPipeChannel(pipeInfo.ControlPipeName));
        }

        public CallInvoker Channel => _channel.Value;
    }
}
