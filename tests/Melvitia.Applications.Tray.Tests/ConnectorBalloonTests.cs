using System.Collections.Generic;
using Melvitia.AddIns.Host.Maf;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Controls.TrayTooltipWindow;
using Melvitia.Common.Utilities.Interfaces;
using Xunit;
using HostViews = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Applications.Tray.Tests
{
    /// <summary>
    /// A connector's balloon notification, passed by the add-in host's core services to the tray's,
    /// shows at the tray icon with the warning icon.
    /// </summary>
    public sealed class ConnectorBalloonTests
    {
        [Fact]
        public void ConnectorWarningBalloon_ShowsWithTheWarningIcon()
        {
            var tray = new RecordingTray();
            var services = new CoreServices<IDataSourceConnectorFactory>(null!, new CommonCoreServices(null!, tray), new NullHostLogger());

            services.ShowBalloonNotification("Docs", "Quota nearly used", HostViews.NotificationIcon.Warning);

            Assert.Equal(ToolTipIcon.Warning, Assert.Single(tray.Icons));
            Assert.Equal(new[] { "Quota nearly used" }, tray.Messages);
        }

        private sealed class RecordingTray : ITrayNotification
        {
            public List<ToolTipIcon> Icons { get; } = new List<ToolTipIcon>();
            public List<string> Messages { get; } = new List<string>();

            public void ShowBalloon(int timeout, string title, string message, ToolTipIcon icon)
            {
                Icons.Add(icon);
                Messages.Add(message);
            }

            public TrayTooltipWindowDisposableMessage ShowMessage(string message) => null!;
        }

        private sealed class NullHostLogger : HostViews.ILogger
        {
            public void Log(HostViews.LogType logType, HostViews.Identifier[] tags, HostViews.KeyValuePair[] customProperties, string messageTemplate, HostViews.Identifier[] propertyValues)
            {
            }
        }
    }
}
