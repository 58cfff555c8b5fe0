using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.FileCollector;
using Melvitia.Server.Core.Service;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Writes the changes not yet synced (the pending tasks) to PendingTasks.txt, one line per task;
    /// before the services have started there is nothing to write.
    /// </summary>
    internal sealed class UnSyncDataCollector : IUnSyncDataCollector
    {
        private readonly IMelvitiaServices _melvitiaServices;

        public UnSyncDataCollector(IMelvitiaServices melvitiaServices)
        {
            _melvitiaServices = melvitiaServices;
        }

        public void CollectTo(string directoryFullPath)
        {
            var pendingTasksManager = _melvitiaServices.PendingTasksManager;
            if (pendingTasksManager == null)
            {
                return;
            }

            var lines = pendingTasksManager.AllPendingTasks().Select(t => string.Join("\t",
                t.Time.ToString("o", CultureInfo.InvariantCulture), t.TaskId, t.DataSourceId, t.Action, t.ErrorMessage));
            try
            {
                Directory.CreateDirectory(directoryFullPath);
                File.WriteAllLines(Path.Combine(directoryFullPath, "PendingTasks.txt"), lines);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new FileCollectorException("Could not write the pending tasks.", ex);
            }
        }
    }
}
