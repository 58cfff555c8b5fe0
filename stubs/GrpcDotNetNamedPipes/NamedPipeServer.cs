// Stand-in for the GrpcDotNetNamedPipes package (not served here): serves the bound gRPC methods on
// 127.0.0.1 with Grpc.Core, on a free port published under the pipe's name (see PipeEndpoint).
// As with the real package, services may be bound after Start: the server then serves again, with
// all bound methods, on a new port that it publishes; the old server is killed when this one is
// disposed. Until then Grpc.Core's exit hook kills it: a server shut down gracefully instead waits for
// its clients to close their connections, and Grpc.Core's threads then kept the process from exiting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grpc.Core;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeServer : IDisposable
    {
        private readonly string _pipeName;
        private readonly Binder _binder;
        private Server _server;
        private readonly List<Server> _previous = new List<Server>();

        public NamedPipeServer(string pipeName)
        {
            _pipeName = pipeName;
            _binder = new Binder(this);
        }

        public event EventHandler<NamedPipeErrorEventArgs> Error;

        public ServiceBinderBase ServiceBinder => _binder;

        public void Start()
        {
            try
            {
                Serve();
            }
            catch (Exception ex)
            {
                Error?.Invoke(this, new NamedPipeErrorEventArgs(ex));
                throw;
            }
        }

        private void Serve()
        {
            lock (_binder)
            {
                var previous = _server;
                _server = new Server { Services = { _binder.Builder.Build() } };
                _server.Ports.Add(new ServerPort("127.0.0.1", ServerPort.PickUnused, ServerCredentials.Insecure));
                _server.Start();
                File.WriteAllText(PipeEndpoint.PortFile(_pipeName), _server.Ports.First().BoundPort.ToString());
                if (previous != null)
                {
                    _previous.Add(previous);
                }
            }
        }

        public void Dispose()
        {
            if (_server == null)
            {
                return;
            }
            File.Delete(PipeEndpoint.PortFile(_pipeName));
            System.Threading.Tasks.Task.WaitAll(_previous.Select(s => s.KillAsync()).ToArray());
            _previous.Clear();
            // Calls in flight (such as the reply to a shut-down request) finish first; a call that
            // doesn't end within a few seconds is cancelled.
            if (!_server.ShutdownAsync().Wait(TimeSpan.FromSeconds(5)))
            {
                _server.KillAsync().Wait();
            }
            _server = null;
        }

        private sealed class Binder : ServiceBinderBase
        {
            private readonly NamedPipeServer _owner;

            public Binder(NamedPipeServer owner) => _owner = owner;

            public ServerServiceDefinition.Builder Builder { get; } = ServerServiceDefinition.CreateBuilder();

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse> handler) => Added(Builder.AddMethod(method, handler));

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ClientStreamingServerMethod<TRequest, TResponse> handler) => Added(Builder.AddMethod(method, handler));

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ServerStreamingServerMethod<TRequest, TResponse> handler) => Added(Builder.AddMethod(method, handler));

            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, DuplexStreamingServerMethod<TRequest, TResponse> handler) => Added(Builder.AddMethod(method, handler));

            private void Added(ServerServiceDefinition.Builder builder)
            {
                if (_owner._server != null)
                {
                    _owner.Serve();
                }
            }
        }
    }
}
