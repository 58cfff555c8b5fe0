/*
 * Reads a per-user list of project ids from a JSON file and removes the file afterwards, so the
 * list is acted on once. Reading is done by ProjectSubscriptionListReaderBase through Read, which
 * uses the path from GetListPath; this class supplies only that path and the delete step.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Melvitia.Common.Contracts.DependencyInjection;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;

using Autodesk.Common.Logging;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Reads and consumes the per-user reconnect import list under
    /// <c>%LocalAppData%\Autodesk\Desktop Connector\Subscriptions\Import\ProjectSubscriptions.json</c>.
    /// </summary>
    internal interface ILocalAppDataProjectSubscriptionListConsumer
    {
        /// <summary>Reads the list and then deletes it.</summary>
        IReadOnlyCollection<string> Consume();
    }

    internal sealed class LocalAppDataProjectSubscriptionListConsumer
        : ProjectSubscriptionListReaderBase, ILocalAppDataProjectSubscriptionListConsumer
    {
        public LocalAppDataProjectSubscriptionListConsumer(
            IEnvironment environment,
            IFileSystem fileSystem,
            ILogger logger)
            : base(environment, fileSystem, logger, nameof(LocalAppDataProjectSubscriptionListConsumer))
        {
        }

        /// <summary>
        /// Resolves to the current user's local application data folder, joined with the fixed
        /// Import subfolder and the file name.
        /// </summary>
        protected override string GetListPath() =>
            Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                         "Autodesk\\Desktop Connector\\Subscriptions\\Import",
                         "ProjectSubscriptions.json");

        /// <summary>
        /// Read runs before Delete. Delete logs its errors instead of throwing, so the ids that
        /// were read are still returned even if the file stays in place.
        /// </summary>
        public IReadOnlyCollection<string> Consume()
        {
            var projectIds = Read();
            Delete();
            return projectIds;
        }

        private void Delete()
        {
            var listPath = GetListPath();
            // A missing file means there is nothing to remove, so no delete is attempted.
            if (!FileSystem.FileExists(listPath)) return;

            try
            {
                FileSystem.FileDelete(listPath);
                Logger.Log(LogType.Warn,
                    "Consumed (deleted) the per-user reconnect import list at {Path}", listPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only IO and access errors are caught here; any other exception from FileDelete
                // propagates out of Consume.
                Logger.Log(LogType.Error, null, null, ex,
                    "Failed to delete the per-user reconnect import list at {Path}", listPath);
            }
        }
    }
}
