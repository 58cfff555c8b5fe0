using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CloudServices;
using DesktopConnector.Automation.Sdk.Proxies;
using DesktopConnector.Automation.Sdk.Server;
using Grpc.Core;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.WorkspaceMonitor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The engine as the tray's runtime starts it, on the tray's own container, signed in through the IDSDK
/// stand-in and pointed at the cloud stand-in; only the WPF progress dialog is replaced by a reporter.
/// </summary>
public sealed class EngineStartTests
{
    private sealed class JobReporter : IJobReporter
    {
        public void MonitorJob(Task job, string jobId, string dataSourceName, Icon dataSourceIcon, string fileName, bool isOnDemand, bool blockExit, CancellationTokenSource cancellationToken) { }
        public void MonitorPrivateJob(Task job, nint parentWindowHandle, string jobId, string title, string dataSourceName, Icon dataSourceIcon, string fileName, bool shouldParentToWindow, CancellationTokenSource cancellationToken) { }
        public void UpdateJobProgress(string jobId, int percentComplete) { }
        public void SetJobStepDescription(string jobId, string stepDescription) { }
        public void SetJobThumbnail(string jobId, Icon icon, Task<Bitmap> getThumbnailTask) { }
        public bool HasBlockingJobs() => false;
    }

    [Fact]
    public async Task The_engine_starts_signed_in_serves_the_automation_sdk_and_stops()
    {
        using var server = new CloudServer(FreePort(), https: true);
        server.Start();
        var workspace = Path.Combine(Path.GetTempPath(), "tray-engine-" + Guid.NewGuid().ToString("N"), "Workspace");
        PointSettingsAt(server.BaseAddress.Authority, workspace);
        Environment.SetEnvironmentVariable("IDSDK_TOKEN", "user-token");

        using var provider = Program.RegisterDependencies();
        var login = provider.GetRequiredService<ILoginManager>();
        await login.InitializeAsync();
        Assert.True(login.IsAuthenticated());

        var services = provider.GetRequiredService<IMelvitiaServices>();
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        // Mono has no service control manager: the start stops where it asks AdminServices.exe to start the
        // file system monitor's Windows service, after the workspace and the connectivity state are set up.
        var start = await Record.ExceptionAsync(() => services.StartAsync(new JobReporter(), provider.GetRequiredService<IDataSourceConnectorLoader>()));
        Assert.IsType<Win32Exception>(start);
        Assert.Contains("StartDepdendentWindowsServices", start.StackTrace);
        Assert.True(Directory.Exists(workspace));
        Assert.True(services.IsOnline());
        Assert.False(services.IsInitialized);

        // The next steps of the start, in their order: the workspace monitor holds a WPF window (the file
        // actions list), which Mono can't load, and the data sources, pending tasks and monitoring need it;
        // the automation SDK server doesn't.
        Assert.Throws<TypeLoadException>(() => provider.GetRequiredService<IMelvitiaWorkspaceMonitorFactory>().Create());
        provider.GetRequiredService<IAutomationServer>().Start();
        var port = (int)Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\Melvitia\Ports").GetValue("Automation");
        var channel = new Channel("127.0.0.1", port, ChannelCredentials.Insecure);
        var flags = await new AutomationService.AutomationServiceClient(channel).GetFeatureFlagsAsync(new GetFeatureFlagsRequest(), deadline: DateTime.UtcNow.AddSeconds(30));
        Assert.Contains(nameof(IFeatureFlags.S3ConfiguredRetries), flags.FeatureFlags.Keys);
        await channel.ShutdownAsync();

        await services.StopAsync();
        await login.Shutdown();
        await Assert.ThrowsAsync<RpcException>(async () =>
            await new AutomationService.AutomationServiceClient(new Channel("127.0.0.1", port, ChannelCredentials.Insecure))
                .GetFeatureFlagsAsync(new GetFeatureFlagsRequest(), deadline: DateTime.UtcNow.AddSeconds(5)));
    }

    /// <summary>Every service host the tray reads, for the "Test" sign-in environment, names the stand-in.</summary>
    private static void PointSettingsAt(string host, string workspace)
    {
        ExeConfigurationManager.HostExePath = typeof(Program).Assembly.Location;
        var configuration = ExeConfigurationManager.GetHostExeCurrentConfiguration();
        void Set(string key, string value)
        {
            configuration.AppSettings.Settings.Remove(key);
            configuration.AppSettings.Settings.Add(key, value);
        }

        Set("Tray.SingleSignOn.Environment", "Test");
        foreach (var (service, path) in new[] { ("L2FS", "l2fs"), ("CommonWorkspace", "cw"), ("FileSync", "forma"), ("ForgeDm", "dm"), ("Derivative", "derivatives"), ("Storage", "oss/v2"), ("ActivityService", "activity") })
        {
            Set(service + ".Client.Host.Test", host);
            Set(service + ".Client.Path.Test", path);
        }
        foreach (var region in new[] { "US", "EMEA", "AUS" })
        {
            Set("ModelDerivative.Client.Path." + region + ".Test", "md");
        }
        Set("FileTransferUtility.DirectS3ApiBase.Test", "https://" + host);
        Set("FileTransferUtility.DirectS3ApiPath.Test", "oss/v2");
        Set("Forma.AccProjectHostPrefix.Test", "https://" + host + "/docs");
        Set("Core.WorkspaceDirectory", workspace);
        configuration.Save();
        ExeConfigurationManager.HostExePath = typeof(Program).Assembly.Location;
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
