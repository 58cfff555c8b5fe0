using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using FileSystemMonitor.Service.Sdk;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using Xunit;
using ServiceConfiguration = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.ServiceConfiguration;

namespace FileSystemMonitor.Service.Sdk.Tests
{
    public class FsmClientTests
    {
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        private sealed class RecordingService : IFileSystemMonitorService
        {
            public int CallerProcId;
            public MonitorFolder[] Folders;

            public bool Ping()
            {
                CallerProcId = OperationContext.Current.IncomingMessageHeaders.GetHeader<int>("ProcId", "http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService");
                return true;
            }

            public Task<bool> PingAsync() => Task.FromResult(Ping());
            public GlobalProcessFilters GetGlobalProcessFilters() => new GlobalProcessFilters();
            public Task<GlobalProcessFilters> GetGlobalProcessFiltersAsync() => Task.FromResult(GetGlobalProcessFilters());
            public void SetMonitorFolders(MonitorFolder[] monitorFolders) => Folders = monitorFolders;
            public Task SetMonitorFoldersAsync(MonitorFolder[] monitorFolders) { SetMonitorFolders(monitorFolders); return Task.FromResult(0); }
            public void PrepareFilesForOpen(string[] prepareFiles) { }
            public Task PrepareFilesForOpenAsync(string[] prepareFiles) => Task.FromResult(0);
            public void SetConfigurationLocation(string path) { }
            public Task SetConfigurationLocationAsync(string path) => Task.FromResult(0);
            public void ConfigureLogging(bool enableFsmLogging, string fsmLogLevel) { }
            public Task ConfigureLoggingAsync(bool enableFsmLogging, string fsmLogLevel) => Task.FromResult(0);
        }

        private sealed class Events : FileSystemMonitorServiceEventsBase
        {
        }

        // Mono's net.tcp channel can't take the client's infinite operation timeout as a socket timeout.
        private static FileSystemMonitorServiceClient WithFiniteTimeout(FileSystemMonitorServiceClient client)
        {
            client.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(30);
            return client;
        }

        [Fact]
        public void CallsReachTheServiceWithTheCallersProcessId()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var config = new ServiceConfiguration(ServiceConfiguration.ServiceScheme.Tcp, port, "Test");
            var service = new RecordingService();
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IFileSystemMonitorService), new NetTcpBinding(SecurityMode.None), FileSystemMonitorServiceClient.GetEndpointAddress(config));
            host.Open();
            try
            {
                // Not disposed: closing a duplex net.tcp session times out under Mono; the host is aborted instead.
                var client = new FsmClient(config, new Events(), false, null);
                client.ExecuteMethod(c => WithFiniteTimeout(c).Ping());
                client.ExecuteMethod(c => WithFiniteTimeout(c).SetMonitorFolders(new[] { new MonitorFolder { Path = "/tmp/w", Recurse = true } }));
            }
            finally
            {
                host.Abort();
            }

            Assert.Equal(Process.GetCurrentProcess().Id, service.CallerProcId);
            Assert.Equal("/tmp/w", Assert.Single(service.Folders).Path);
        }

        [Fact]
        public void AMissingWindowsServiceHostMakesTheServiceUnavailable()
        {
            var config = new ServiceConfiguration("Tcp", 1, null);
            using (var client = new FsmClient(config, new Events(), true, "NoSuchFileSystemMonitorService"))
            {
                Assert.False(client.IsServiceAvailable(false, 10, 10));
                Assert.ThrowsAny<Exception>(() => client.IsServiceAvailable(true, 10, 10));
            }
        }
    }
}
