// Stand-in for the GrpcDotNetNamedPipes package (not served here): calls the server published under
// the pipe's name (see PipeEndpoint) over 127.0.0.1 with Grpc.Core. The port is looked up at the
// first call, so a channel may be made before its server starts.
using System;
using System.IO;
using Grpc.Core;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeChannel : CallInvoker
    {
        private readonly Lazy<CallInvoker> _invoker;

        public NamedPipeChannel(string serverName, string pipeName)
        {
            _invoker = new Lazy<CallInvoker>(() =>
            {
                string port = File.ReadAllText(PipeEndpoint.PortFile(pipeName)).Trim();
                return new Channel("127.0.0.1:" + port, ChannelCredentials.Insecure).CreateCallInvoker();
            });
        }

        public override TResponse BlockingUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            _invoker.Value.BlockingUnaryCall(method, host, options, request);

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            _invoker.Value.AsyncUnaryCall(method, host, options, request);

        public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            _invoker.Value.AsyncServerStreamingCall(method, host, options, request);

        public override AsyncClientStreamingCall<TRequest, TResponse> AsyncClientStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            _invoker.Value.AsyncClientStreamingCall(method, host, options);

        public override AsyncDuplexStreamingCall<TRequest, TResponse> AsyncDuplexStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            _invoker.Value.AsyncDuplexStreamingCall(method, host, options);
    }
}
