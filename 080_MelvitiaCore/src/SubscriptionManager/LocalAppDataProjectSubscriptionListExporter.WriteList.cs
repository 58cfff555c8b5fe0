namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Autodesk.Common.Logging;
    using Newtonsoft.Json;

    internal sealed partial class LocalAppDataProjectSubscriptionListExporter
    {
        /// <summary>The user's list, next to the Import folder the consumer reads.</summary>
        private string GetListPath() =>
            Path.Combine(this._environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                         "Autodesk\\Desktop Connector\\Subscriptions",
                         "ProjectSubscriptions.json");

        private void WriteList(IReadOnlyCollection<string> projectIds)
        {
            string path = GetListPath();
            lock (this._writeLock)
            {
                try
                {
                    this._fileSystem.CreateDirectory(Path.GetDirectoryName(path)!);
                    this._fileSystem.FileWriteAllText(path, JsonConvert.SerializeObject(projectIds));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    this._logger.Log(LogType.Warning, ex, "Could not write the project subscription list at {Path}", path);
                }
            }
        }
    }
}
