/*
 * Keeps a project subscription list in step with the user's subscriptions by re-exporting it
 * whenever subscription initialization ends or a subscription is removed. The constructor wires
 * both events to one export path, and Dispose unwires them. An export reads the currently
 * subscribed subscriptions and maps them to project ids through the project mapper. It then hands
 * the resulting id strings to WriteList. A failed mapping yields null and skips the write
 * entirely, while an empty result is still written, so null means "keep the old list" and empty
 * means "the user has no subscriptions".
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Autodesk.Common.Logging;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Core.ExtensionMethods;
    using Melvitia.Core.ProjectManager;
    using Melvitia.RemoteFileSystem.Contracts;
    using Newtonsoft.Json;

    /// <summary>
    /// Maintains a serialized project subscription list which is written into the local application
    /// data directory whenever the user subscriptions change. This serves as the user equivalent of
    /// the program data subscription list.
    /// </summary>
    internal sealed partial class LocalAppDataProjectSubscriptionListExporter : ICreateOnStartupDependencies, IDisposable
    {
        private readonly IReadOnlySubscriptionManager _subscriptionManager;
        private readonly ISubscriptionToProjectMapper _projectMapper;
        private readonly IEnvironment _environment;
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;
        private readonly object _writeLock = new object();

        public LocalAppDataProjectSubscriptionListExporter(
            IReadOnlySubscriptionManager subscriptionManager,
            ISubscriptionToProjectMapper projectMapper,
            IEnvironment environment,
            IFileSystem fileSystem,
            ILogger logger)
        {
            this._subscriptionManager = subscriptionManager;
            this._projectMapper = projectMapper;
            this._environment = environment;
            this._fileSystem = fileSystem;
            // The logger is wrapped in a context logger tagged with this class name, so every
            // message from the exporter carries that context.
            this._logger = logger.CreateContextLogger(new[] { nameof(LocalAppDataProjectSubscriptionListExporter) });

            // Both events are hooked here and unhooked in Dispose; the two registrations must stay
            // paired or a disposed exporter keeps exporting.
            this._subscriptionManager.SubscriptionInitializationEnded += OnSubscriptionsChanged;
            this._subscriptionManager.SubscriptionRemoved += OnSubscriptionRemoved;
        }

        private async void OnSubscriptionsChanged(object? sender, EventArgs e)
        {
            await ExportAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// A removal carries the removed subscription, but it is not used. The export always
        /// rebuilds the whole list from GetAll, so this only adapts the event signature.
        /// </summary>
        private void OnSubscriptionRemoved(ISubscription subscription)
        {
            OnSubscriptionsChanged(this, EventArgs.Empty);
        }

        internal async Task ExportAsync()
        {
            // Only subscriptions passing the Subscribed filter are exported, so entries in any
            // other state are left out of the list.
            IReadOnlyCollection<ISubscription> subscriptions = this._subscriptionManager.GetAll().Subscribed();
            IReadOnlyCollection<string>? projectIds = await ResolveProjectIdsAsync(subscriptions).ConfigureAwait(false);
            if (projectIds == null)
            {
                // Resolution failed; leave the existing list unchanged.
                return;
            }

            WriteList(projectIds);
        }

        private async Task<IReadOnlyCollection<string>?> ResolveProjectIdsAsync(IReadOnlyCollection<ISubscription> subscriptions)
        {
            if (subscriptions.Count == 0)
            {
                // With no subscriptions the mapper is not called, and an empty (non-null)
                // collection is returned, so ExportAsync still writes an empty list.
                return Array.Empty<string>();
            }

            IReadOnlyDictionary<ISubscription, ProjectId?> projectIdLookup;
            try
            {
                projectIdLookup = await this._projectMapper.GetProjectIdsForSubscriptionsAsync(subscriptions).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is IExpectedException)
            {
                this._logger.Log(LogType.Warning, ex, "Could not resolve project ids for the subscription list export; leaving the existing list unchanged.");
                return null;
            }

            var projectIds = new List<string>(projectIdLookup.Count);
            foreach (KeyValuePair<ISubscription, ProjectId?> entry in projectIdLookup)
            {
                ProjectId? projectId = entry.Value;
                // An entry is kept only when the nullable ProjectId has a value and its string is
                // non-null and non-empty; a whitespace-only id passes this check. For example,
                // three subscriptions where one maps to null produce a two-element list plus one
                // warning.
                if (projectId != null && projectId.Value.Value != null && projectId.Value.Value.Length > 0)
                {
                    projectIds.Add(projectId.Value.Value!);
                }
                else
                {
                    this._logger.Log(LogType.Warning, "Skipping subscription {SubscriptionName} with no resolvable project id during export.", entry.Key.DisplaySubscriptionName);
                }
            }

            return projectIds;
        }

        public void Dispose()
        {
            // Removes exactly the two handlers added in the constructor.
            this._subscriptionManager.SubscriptionInitializationEnded -= OnSubscriptionsChanged;
            this._subscriptionManager.SubscriptionRemoved -= OnSubscriptionRemoved;
        }
    }
}
