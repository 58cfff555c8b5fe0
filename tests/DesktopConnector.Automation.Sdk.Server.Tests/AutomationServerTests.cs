using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DesktopConnector.Automation.Sdk.Proxies;
using Grpc.Core;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;
using Melvitia.Core.Drive;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.VirtualFileSystem.Contracts;
using Xunit;

namespace DesktopConnector.Automation.Sdk.Server.Tests
{
    public class AutomationServerTests : IAsyncLifetime
    {
        /// <summary>An engine service that answers each property or call from a table, else with the default value.</summary>
        public class TableService : DispatchProxy
        {
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name.StartsWith("set_"))
                {
                    Values[targetMethod.Name.Substring(4)] = args[0];
                    return null;
                }
                var name = targetMethod.Name.StartsWith("get_") ? targetMethod.Name.Substring(4) : targetMethod.Name;
                if (Values.TryGetValue(name, out var value)) return value;
                if (targetMethod.ReturnType == typeof(void)) Values[name] = true;
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }

        private static T Create<T>(out TableService table)
        {
            var proxy = DispatchProxy.Create<T, TableService>();
            table = (TableService)(object)proxy;
            return proxy;
        }

        private Grpc.Core.Server _server;
        private Channel _channel;
        private AutomationService.AutomationServiceClient _client;
        private TableService _featureFlags;
        private TableService _folderMonitor;
        private TableService _driveSelector;

        public Task InitializeAsync()
        {
            var driveSelector = Create<IDriveSelector>(out _driveSelector);
            var implementation = new AutomationServerImplementation(
                driveSelector, null, null, null, null,
                Create<IFeatureFlags>(out _featureFlags),
                Create<IFolderMonitorController>(out _folderMonitor),
                null, null,
                new ITroubleshootingSource[] { new ScanTroubleshootingSource(driveSelector, Create<IScanTroubleshootingCategoryFactory>(out _)) },
                null, null, null, null, null, null, null);

            _server = new Grpc.Core.Server
            {
                Services = { AutomationService.BindService(new AutomationServerEntryPoint(implementation)) },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) },
            };
            _server.Start();
            _channel = new Channel("127.0.0.1", _server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
            _client = new AutomationService.AutomationServiceClient(_channel);
            return Task.CompletedTask;
        }

        public async Task DisposeAsync()
        {
            await _channel.ShutdownAsync();
            await _server.ShutdownAsync();
        }

        private static DateTime Deadline => DateTime.UtcNow.AddSeconds(30);

        [Fact]
        public async Task Get_feature_flags_answers_with_every_flag_of_the_engine()
        {
            _featureFlags.Values[nameof(IFeatureFlags.S3ConfiguredRetries)] = (int?)5;

            var response = await _client.GetFeatureFlagsAsync(new GetFeatureFlagsRequest(), deadline: Deadline);

            Assert.Equal("5", response.FeatureFlags[nameof(IFeatureFlags.S3ConfiguredRetries)]);
            Assert.Equal(FeatureFlagUtils.GetAllFlags(DispatchProxy.Create<IFeatureFlags, TableService>()).Keys.OrderBy(k => k),
                response.FeatureFlags.Keys.OrderBy(k => k));
        }

        [Fact]
        public async Task Enabling_the_folder_monitor_sets_the_controller()
        {
            await _client.SetFolderMonitorEnablementAsync(new SetFolderMonitorEnablementRequest { Enabled = true }, deadline: Deadline);

            Assert.Equal(true, _folderMonitor.Values[nameof(IFolderMonitorController.Enabled)]);
        }

        [Fact]
        public async Task A_paused_drive_keeps_its_pause_until_unpaused()
        {
            var pause = Create<IDisposable>(out var pauseCalls);
            var drive = Create<IMountedDrive>(out var driveTable);
            driveTable.Values[nameof(IMountedDrive.PauseDrive)] = pause;
            _driveSelector.Values[nameof(IDriveSelector.FindDriveByInstanceId)] = drive;
            var driveId = Guid.NewGuid().ToString();

            await _client.PauseDriveAsync(new PauseDriveRequest { DriveId = driveId }, deadline: Deadline);
            Assert.False(pauseCalls.Values.ContainsKey(nameof(IDisposable.Dispose)));

            await _client.UnPauseDriveAsync(new UnPauseDriveRequest { DriveId = driveId }, deadline: Deadline);
            Assert.True(pauseCalls.Values.ContainsKey(nameof(IDisposable.Dispose)));
        }
    }
}
