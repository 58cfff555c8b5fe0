using System;
using System.AddIn.Hosting;
using System.Diagnostics;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.AddIns.Host.Maf.Tests
{
    /// <summary>
    /// The host's registered services start a real add-in host process (the System.AddIn stand-in's).
    /// </summary>
    public class AddInProcessStartTests
    {
        [Fact]
        public void RegisteredAddInUtils_StartAnAddInProcessAndShutItDown()
        {
            using var services = BuildServices();
            var utils = services.GetRequiredService<IAddInUtils>();

            var process = utils.CreateAddInProcessWithRetryStart();
            try
            {
                Assert.NotEqual(-1, process.ProcessId);
                Assert.False(Process.GetProcessById(process.ProcessId).HasExited);
                Assert.Equal(Platform.X64, process.AddInProcess.Platform);
            }
            finally
            {
                Assert.True(process.Shutdown());
            }

            Assert.Equal(-1, process.ProcessId);
        }

        [Fact]
        public void StartupProbe_ReportsNoFailureWhenAnAddInProcessStarts()
        {
            using var services = BuildServices();

            var probe = services.GetRequiredService<IAddInProcessStartupProbe>();

            var probeTask = probe.GetStartupExceptionAsync();
            Assert.True(probeTask.Wait(TimeSpan.FromSeconds(90)));
            Assert.Null(probeTask.Result);
        }

        private static ServiceProvider BuildServices()
        {
            return new ServiceCollection()
                .AddMelvitiaAddInsHostMaf()
                .AddSingleton<IAddInUtilsSettings>(new Settings())
                .BuildServiceProvider();
        }

        private sealed class Settings : IAddInUtilsSettings
        {
            public Platform AddInPlatform => Platform.X64;

            // Generous, as the tests may run next to many others on a small machine.
            public TimeSpan? AddInStartupTimeout => TimeSpan.FromSeconds(60);

            public int AddInStartupRetries => 1;
        }
    }
}
