using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Empty = JALVIREX.AddIns.Protobufs.Empty;
using Guid = System.Guid;

namespace JALVIREX.AddInProcess.Common.Tests
{
    public class ProviderStartupTests
    {
        /// <summary>
        /// The add-in side as the host sees it: after start it reports StartupComplete on the callback
        /// pipe, serves its configuration on its own pipe, and ends when the host calls ShutDown.
        /// </summary>
        [Fact]
        public async Task AddInProcessReportsStartupServesConfigurationAndStopsOnShutDown()
        {
            var guid = Guid.NewGuid();
            var callbackPipe = $"FOP_CALLBACK_{guid}";
            var fopPipe = $"FOP_PIPE_{nameof(IFileOperationProviderConfiguration)}_{guid}";
            var startupComplete = new ManualResetEventSlim();

            using (var callbackServer = new NamedPipeServer(callbackPipe))
            {
                CoreCallback.BindService(callbackServer.ServiceBinder, new HostCallback(startupComplete));
                callbackServer.Start();

                var args = new[] { callbackPipe, fopPipe, nameof(IFileOperationProviderConfiguration) };
                var addIn = Task.Run(() => ProviderStartup.StartAndWaitForShutdownAsync(args,
                    a => ProviderStartup.BuildServiceProvider(a, sc => sc.AddSingleton<IFileOperationProviderConfiguration>(new Configuration()), true)));

                Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(30)), "no StartupComplete");

                var channel = new NamedPipeChannel(".", fopPipe);
                var configuration = new FileOperationProviderConfiguration.FileOperationProviderConfigurationClient(channel);
                Assert.Equal("Open XML test provider", configuration.DisplayName(new Empty()).Value);

                new ProviderProcess.ProviderProcessClient(channel).ShutDown(new Empty());
                Assert.Same(addIn, await Task.WhenAny(addIn, Task.Delay(TimeSpan.FromSeconds(10))));
                await addIn;
            }
        }

        private sealed class HostCallback : CoreCallback.CoreCallbackBase
        {
            private readonly ManualResetEventSlim _startupComplete;

            public HostCallback(ManualResetEventSlim startupComplete) => _startupComplete = startupComplete;

            public override Task<Empty> StartupComplete(Empty request, ServerCallContext context)
            {
                _startupComplete.Set();
                return Task.FromResult(new Empty());
            }
        }

        private sealed class Configuration : IFileOperationProviderConfiguration
        {
            public Guid UniqueId { get; } = Guid.NewGuid();
            public string DisplayName => "Open XML test provider";
            public byte[] Icon => null;
            public IEnabledStatusCfg Enabled => null;
            public IIntegerCfg Instances => null;
            public IProcessesTypeCfg Processes => null;
            public IBoolCfg LoadOnDemand => null;
            public IIntegerCfg UnloadAfterMinutesOfInactivity => null;
            public IBoolCfg ShowAboutInfo => null;
            public string Version => "1.0";
            public byte[] BrandLogo => null;
            public string ReleaseInfo => null;
            public string Copyright => null;
            public string LicenseInfoSource => null;
            public string Credits => null;
            public IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => null;
            public IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => null;
            public IEnumerable<IProviderProperty> Properties() => Array.Empty<IProviderProperty>();
        }
    }
}
