using System;
using System.IO;
using CloudServices;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Utilities.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The tray's container, built once per process as the tray builds it (the L2FS drive's shared clients register only in
/// the first container a process builds), with every service host the tray reads, for the "Test" sign-in environment,
/// naming the cloud stand-in: https on 127.0.0.1:443, because the file transfer client takes its storage host without a port.
/// </summary>
[CollectionDefinition(nameof(TrayFixture))]
public sealed class TrayFixture : ICollectionFixture<TrayFixture>, IDisposable
{
    public TrayFixture()
    {
        Server = new CloudServer(443, https: true);
        Server.Start();
        PointSettingsAt(Server.BaseAddress.Authority, Path.Combine(Path.GetTempPath(), "tray-engine-" + Guid.NewGuid().ToString("N"), "Workspace"));
        Environment.SetEnvironmentVariable("IDSDK_TOKEN", "user-token");
        Provider = Program.RegisterDependencies();
    }

    public CloudServer Server { get; }

    public ServiceProvider Provider { get; }

    public void Dispose()
    {
        Provider.GetRequiredService<ILoginManager>().Shutdown().GetAwaiter().GetResult();
        Provider.Dispose();
        Server.Dispose();
    }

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
        Set("FileTransferUtility.DirectS3ApiBase.Test", host);
        Set("FileTransferUtility.DirectS3ApiPath.Test", "oss/v2");
        Set("Forma.AccProjectHostPrefix.Test", "https://" + host + "/docs");
        Set("Core.WorkspaceDirectory", workspace);
        configuration.Save();
        ExeConfigurationManager.HostExePath = typeof(Program).Assembly.Location;
    }
}
