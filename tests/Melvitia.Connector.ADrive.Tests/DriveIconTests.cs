using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melvitia.Connector.Forge.Common.Settings;
using Xunit;
using Views = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Melvitia.Connector.ADrive.Tests
{
    /// <summary>
    /// The drive's icon, which the host reads from the file the connector's root names once the host has initialized it.
    /// </summary>
    public sealed class DriveIconTests
    {
        private sealed class Host : Views.ICoreServices
        {
            public Views.ILogger Logger { get; set; }

            public void ShowBalloonNotification(string title, string message, Views.NotificationIcon iconType)
            {
            }
        }

        [Fact]
        public void TheDrivesRootNamesTheConnectorsIconFile()
        {
            var temp = Path.GetTempPath();
            ADriveDataSourceBootstrap bootstrap;
            lock (DriveHubsTests.SettingsLock)
            {
                // The connector's addresses, which a user fills in (here each left empty is the stand-in's).
                var file = Path.Combine(Path.GetDirectoryName(typeof(ServerSettings).Assembly.Location), "Settings.xml");
                var settings = XDocument.Load(file);
                settings.Root.Elements("Setting").Where(s => (string)s.Attribute("Value") == "").ToList().ForEach(s => s.SetAttributeValue("Value", "https://127.0.0.1/"));
                settings.Save(file);
                bootstrap = new ADriveDataSourceBootstrap();

                // Initializing reads Settings.xml again, so the other tests' writes to it wait for it.
                bootstrap.Initialize(new Views.ExecutionContext(IntPtr.Zero, "init", Guid.NewGuid()),
                    new Views.ProviderInitializationInformation(temp, temp, temp, Guid.NewGuid(), "Drive", new Host(), null, null, null, null,
                        new Views.ProxySettings(Views.ProxyType.None, null, 0), "en-US", Views.ConnectivityState.Online, DateTime.MinValue, Views.SingleSignOnEnvironment.Production));
            }

            // The host reads it as an icon file (012's IconFile.ToIcon); the connector names it in Windows' separators.
            var path = bootstrap.GetInformation().Root.IconFile.FullPath.Replace('\\', Path.DirectorySeparatorChar);
            using var icon = new Icon(path);
            bootstrap.Dispose();
            Assert.Equal("ADrive.ico", Path.GetFileName(path));
        }
    }
}
