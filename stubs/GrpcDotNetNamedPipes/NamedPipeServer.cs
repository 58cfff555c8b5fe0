// Stand-in for the GrpcDotNetNamedPipes package (not served here): serves the bound gRPC methods on
// 127.0.0.1 with Grpc.Core, on a free port published under the pipe's name (see PipeEndpoint).
using System;
using System.IO;
using System.Linq;
using Grpc.Core;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeServer : IDisposable
    {
        private readonly string _pipeName;
        private readonly Binder _binder = new Binder();
        private Server _server;

        public NamedPipeServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        public event EventHandler<NamedPipeErrorEventArgs> Error;

        public ServiceBinderBase ServiceBinder => _binder;

        public void Start()
        {
            try
            {
                _server = new Server { Services = { _binder.Builder.Build() } };
                _server.Ports.Add(new ServerPort("127.0.0.1", ServerPort.PickUnused, ServerCredentials.Insecure));
                _server.Start();
                File.WriteAllText(PipeEndpoint.PortFile(_pipeName), _server.Ports.First().BoundPort.ToString());
            }
            catch (Exception ex)
            {
                Error?.Invoke(this, new NamedPipeErrorEventArgs(ex));
                throw;
            }
        }

        public void Dispose()
        {
            if (_server == null)
            {
                return;
            }
            File.Delete(PipeEndpoint.PortFile(_pipeName));
            _server.KillAsync().Wait();
            _server = null;
        }

        private sealed class Binder : ServiceBinderBase
        {
            public ServerServiceDefinition.Builder Builder { get; } = ServerServiceDefinition.CreateBuilder();

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse> handler) => Builder.AddMethod(method, handler);

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ClientStreamingServerMethod<TRequest, TResponse> handler) => Builder.AddMethod(method, handler);

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ServerStreamingServerMethod<TRequest, TResponse> handler) => Builder.AddMethod(method, handler);

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, DuplexStreamingServerMethod<TRequest, TResponse> handler) => Builder.AddMethod(method, handler);
        }
    }
}
