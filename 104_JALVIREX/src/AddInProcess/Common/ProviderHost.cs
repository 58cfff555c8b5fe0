using System;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using gRPCDotNetNamedPipes.Contracts;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers.gRPC;
using JALVIREX.Providers.gRPC.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.Common
{
    /// <summary>
    /// Runs the add-in process's gRPC server on its pipe: creates the startup objects (which
    /// register the service wrappers), binds them, starts the server, tells the host that startup
    /// is complete, and ends when the host asks it to shut down.
    /// </summary>
    internal sealed class ProviderHost : IProviderStartup, IProviderStopper, IProviderEvents, IBinderBaseProvider, INamedPipeServerProvider
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly Lazy<INamedPipeServer> _server;
        private readonly TaskCompletionSource<bool> _stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public ProviderHost(IServiceProvider serviceProvider, IPipeInfo pipeInfo, IGRPCDotNetNamedPipesFactory namedPipesFactory)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            _server = new Lazy<INamedPipeServer>(() => namedPipesFactory.CreateNamedPipeServer(pipeInfo.ServerPipeName));
        }

        public event Action ProviderStarting;

        public event Action ProviderStarted;

        public event Action ProviderStopped;

        public INamedPipeServer Server => _server.Value;

        public ServiceBinderBase Binder => Server.ServiceBinder;

        public void Start()
        {
            ProviderStarting?.Invoke();
            // Creating them runs the registerers, which hand their wrappers to the activator.
            _serviceProvider.GetServices<ICreateOnStartup>().ToList();
            _serviceProvider.GetRequiredService<IServiceActivator>().ActivateAll();
            Server.Start();
            _serviceProvider.GetRequiredService<ICoreCallback>().StartupComplete();
            ProviderStarted?.Invoke();
        }

        public void Stop()
        {
            _stopped.TrySetResult(true);
        }

        public async Task WaitForStop()
        {
            await _stopped.Task.ConfigureAwait(false);
            if (_server.IsValueCreated)
            {
                _server.Value.Dispose();
            }
            ProviderStopped?.Invoke();
        }
    }
}
