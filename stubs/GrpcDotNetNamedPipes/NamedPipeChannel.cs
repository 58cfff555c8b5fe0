// Stand-in for the GrpcDotNetNamedPipes package (not served here): calls the server published under
// the pipe's name (see PipeEndpoint) over 127.0.0.1 with Grpc.Core. The port is looked up at each
// call, so a channel may be made before its server starts and follows it when it serves anew.
using System;
using System.IO;
using Grpc.Core;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeChannel : CallInvoker
    {
        private readonly string _pipeName;
        private readonly object _lock = new object();
        private string _port;
        private CallInvoker _current;

        public NamedPipeChannel(string serverName, string pipeName)
        {
            _pipeName = pipeName;
        }

        private CallInvoker Invoker
        {
            get
            {
                string port = File.ReadAllText(PipeEndpoint.PortFile(_pipeName)).Trim();
                lock (_lock)
                {
                    if (port != _port)
                    {
                        _current = new Channel("127.0.0.1:" + port, ChannelCredentials.Insecure).CreateCallInvoker();
                        _port = port;
                    }
                    return _current;
                }
            }
        }

        public override TResponse BlockingUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            Invoker.BlockingUnaryCall(method, host, options, request);

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            Invoker.AsyncUnaryCall(method, host, options, request);

        public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            Invoker.AsyncServerStreamingCall(method, host, options, request);

        public override AsyncClientStreamingCall<TRequest, TResponse> AsyncClientStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            Invoker.AsyncClientStreamingCall(method, host, options);

        public override AsyncDuplexStreamingCall<TRequest, TResponse> AsyncDuplexStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            Invoker.AsyncDuplexStreamingCall(method, host, options);
    }
}
