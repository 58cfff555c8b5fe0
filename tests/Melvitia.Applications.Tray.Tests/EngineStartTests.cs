using System;
using System.Threading.Tasks;
using DesktopConnector.Automation.Sdk.Proxies;
using DesktopConnector.Automation.Sdk.Server;
using Grpc.Core;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.WorkspaceMonitor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The engine as the tray's runtime starts it, on the tray's own container, signed in through the IDSDK
/// stand-in and pointed at the cloud stand-in.
/// </summary>
[Collection(nameof(TrayFixture))]
public sealed class EngineStartTests
{
    private readonly TrayFixture _tray;

    public EngineStartTests(TrayFixture tray)
    {
        _tray = tray;
    }

    [Fact]
    public async Task The_engine_start_signs_in_serves_the_automation_sdk_and_stops_as_far_as_Mono_carries_it()
    {
        var provider = _tray.Provider;
        var login = provider.GetRequiredService<ILoginManager>();
        await login.InitializeAsync();
        Assert.True(login.IsAuthenticated());

        // The server core can't be built here (ProgramRegistrationTests shows its build stop at WindowsIdentity.User),
        // so StartAsync stops at that step. The steps of the start that don't need the server core, in their order: the workspace monitor holds a WPF
        // window (the file actions list), which Mono can't load; the automation SDK server starts and stops as
        // StartAsync and StopAsync start and stop it.
        Assert.Throws<TypeLoadException>(() => provider.GetRequiredService<IMelvitiaWorkspaceMonitorFactory>().Create());
        var automation = provider.GetRequiredService<IAutomationServer>();
        automation.Start();
        var port = (int)Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\Melvitia\Ports").GetValue("Automation");
        var channel = new Channel("127.0.0.1", port, ChannelCredentials.Insecure);
        var flags = await new AutomationService.AutomationServiceClient(channel).GetFeatureFlagsAsync(new GetFeatureFlagsRequest(), deadline: DateTime.UtcNow.AddSeconds(30));
        Assert.Contains(nameof(IFeatureFlags.S3ConfiguredRetries), flags.FeatureFlags.Keys);
        await channel.ShutdownAsync();

        await automation.StopAsync();
        await Assert.ThrowsAsync<RpcException>(async () =>
            await new AutomationService.AutomationServiceClient(new Channel("127.0.0.1", port, ChannelCredentials.Insecure))
                .GetFeatureFlagsAsync(new GetFeatureFlagsRequest(), deadline: DateTime.UtcNow.AddSeconds(5)));
    }
}
