using System;
using System.Collections.Generic;
using Views = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    internal sealed class HostServices : Views.ICoreServices
    {
        public HostServices(Views.ILogger logger) => Logger = logger;

        public Views.ILogger Logger { get; set; }

        public void ShowBalloonNotification(string title, string message, Views.NotificationIcon iconType)
        {
        }
    }

    internal sealed class HostLogger : Views.ILogger
    {
        public List<Tuple<Views.LogType, string>> Entries { get; } = new List<Tuple<Views.LogType, string>>();

        public void Log(Views.LogType logType, Views.Identifier[] tags, Views.KeyValuePair[] customProperties, string messageTemplate, Views.Identifier[] propertyValues)
        {
            lock (Entries)
            {
                Entries.Add(Tuple.Create(logType, messageTemplate));
            }
        }
    }
}
