using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using Windows.Security.Cryptography;
using Windows.Storage;
using Windows.Storage.Provider;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Registers, updates and removes Cloud Files sync roots through the storage provider, mapping
    /// OS errors to CloudFileApiException.
    /// </summary>
    internal sealed class Registrar : IRegistrarInternal
    {
        private readonly IStorageProvider _storageProvider;
        private readonly IShellNotifyQueue _shellNotifyQueue;
        private readonly ILogger _logger;
        private readonly string syncrootIdPrefix = "DesktopConnector!";
        /// <summary>
        /// Includes the current user's SID so ids are unique per Windows account.
        /// </summary>
        private readonly string syncrootIdPostfix = $"!{MelvitiaSyncRoot.CurrentUserSid()}!User";

        public Registrar(IStorageProvider storageProvider,
            IShellNotifyQueue shellNotifyQueue,
            ILogger logger)
        {
            Check.IsNotNull(storageProvider, nameof(storageProvider));
            Check.IsNotNull(shellNotifyQueue, nameof(shellNotifyQueue));
            Check.IsNotNull(logger, nameof(logger));

            _storageProvider = storageProvider;
            _shellNotifyQueue = shellNotifyQueue;
            _logger = logger.CreateContextLogger(new[] { nameof(Registrar) });
        }

        public async Task<bool> IsRegisteredPathAsync(FolderPath path)
        {
            Check.IsNotNull(path, nameof(path));

            // A null result means the cached root list is unavailable, and a direct lookup is used
            // instead.
            var sessionvalidRoots = SyncRootApiFailure.TryGetCurrentSyncRoots(_storageProvider);
            if (sessionvalidRoots != null)
            {
                // Path match ignores case, as Windows paths do.
                return sessionvalidRoots.Any(p => p.Path.Path.Equals(path.Value, StringComparison.OrdinalIgnoreCase));
            }

            try
            {
                var folder = await _storageProvider.GetFolderFromPathAsync((string)path).ConfigureAwait(false);
                _storageProvider.GetSyncRootInformationForFolder(folder);
                return true;
            }
            catch (Exception exc) when (SyncRootApiFailure.IsRecoverable(exc) || exc is FileNotFoundException)
            {
                return false;
            }
        }

        public bool IsRegisteredId(string syncRootId)
        {
            Check.IsNotNull(syncRootId, nameof(syncRootId));

            // cache is not always accurate, if we get no results, ignore the cache.
            var sessionvalidRoots = SyncRootApiFailure.TryGetCurrentSyncRoots(_storageProvider);
            if (sessionvalidRoots != null)
            {
                // Id match ignores case.
                return sessionvalidRoots.Any(p => p.Id.Equals(syncRootId, StringComparison.OrdinalIgnoreCase));
            }

            try
            {
                _storageProvider.GetSyncRootInformationForId(syncRootId);
                return true;
            }
            catch (Exception exc) when (SyncRootApiFailure.IsRecoverable(exc))
            {
                return false;
            }
        }

        public async Task RegisterAsync(string syncRootId, FolderPath path, string displayName, FilePath iconPath, IReadOnlyCustomPropertyManager propertyManager)
        {
            Check.IsNotNull(syncRootId, nameof(syncRootId));
            Check.IsNotNull(path, nameof(path));
            Check.IsNotNull(displayName, nameof(displayName));
            Check.IsNotNull(iconPath, nameof(iconPath));

            var storageFolder = await GetStorageFolderFromPathAsync(path).ConfigureAwait(false);

            var info = new StorageProviderSyncRootInfo
            {
                Path = storageFolder,
                Id = syncRootId,
                DisplayNameResource = displayName,
                IconResource = (string)iconPath,
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                Context = CryptographicBuffer.ConvertStringToBinary((string)path, BinaryStringEncoding.Utf8),
                HydrationPolicy = StorageProviderHydrationPolicy.Full,
                HydrationPolicyModifier = StorageProviderHydrationPolicyModifier.AutoDehydrationAllowed,
                PopulationPolicy = StorageProviderPopulationPolicy.Full,
                InSyncPolicy = StorageProviderInSyncPolicy.Default,
                HardlinkPolicy = StorageProviderHardlinkPolicy.Allowed,
                ShowSiblingsAsGroup = false
            };

            // Custom columns are added to the info object's own collection before registration.
            var storageProviderItemProperties = info.StorageProviderItemPropertyDefinitions;

            foreach (var customProperty in propertyManager.GetCustomPropertyDefinitions())
            {
                var property = new StorageProviderItemPropertyDefinition
                {
                    DisplayNameResource = customProperty.DisplayNameResource,
                    Id = customProperty.Id
                };

                storageProviderItemProperties.Add(property);
            }

            RegisterSyncRoot(info);
        }

        public void UpdateCustomPropertyDefinitions(string syncRootId, IReadOnlyCustomPropertyManager propertyManager)
        {
            // Unlike UpdateSyncRootDisplayInfo, an unregistered id here is an error, not a logged
            // no-op.
            if (!IsRegisteredId(syncRootId))
            {
                throw new InvalidOperationException($"The sync root with ID : {syncRootId} is not registered.");
            }

            var customPropertyDefinitions = propertyManager.GetCustomPropertyDefinitions();

            // No definitions means nothing to add or rename, so the root is left untouched.
            if (!customPropertyDefinitions.Any())
            {
                return;
            }

            var syncRootInformation = GetSyncRootInformationById(syncRootId);
            var storageProviderItemProperties = syncRootInformation.StorageProviderItemPropertyDefinitions;

            // Renames run before additions so newly added entries are not compared again.
            UpdateCustomPropertyDisplayNames(storageProviderItemProperties, customPropertyDefinitions, out bool updated);

            AddCustomProperties(storageProviderItemProperties, customPropertyDefinitions, out bool added);

            // Re-registers only when a definition changed, avoiding an OS call for an unchanged
            // root.
            if (updated || added)
            {
                RegisterSyncRoot(syncRootInformation);
                _logger.Log(LogType.Debug, "Sync root with ID : {0} was updated.", syncRootId);
            }
        }
        public void UpdateSyncRootDisplayInfo(string syncRootId, string displayName, FilePath iconPath)
        {
            Check.IsNotNull(syncRootId, nameof(syncRootId));
            Check.IsNotNull(displayName, nameof(displayName));
            Check.IsNotNull(iconPath, nameof(iconPath));

            if (!IsRegisteredId(syncRootId))
            {
                _logger.Log(LogType.Error, "The sync root with ID : {SyncRootId} is not registered.", syncRootId);
                return;
            }

            var syncRootInformation = GetSyncRootInformationById(syncRootId);
            var updated = false;

            // Update display name and icon if changed
            if (!syncRootInformation.DisplayNameResource.Equals(displayName, StringComparison.OrdinalIgnoreCase) ||
                !syncRootInformation.IconResource.Equals(iconPath.Value, StringComparison.OrdinalIgnoreCase))
            {
                var oldDisplayName = syncRootInformation.DisplayNameResource;
                var oldIconPath = syncRootInformation.IconResource;

                syncRootInformation.DisplayNameResource = displayName;
                syncRootInformation.IconResource = (string)iconPath;
                updated = true;

                _logger.Log(LogType.Information,
                    "Sync root display info updated from Name: {OldDisplayName}, Icon: {OldIconPath} to Name: {NewDisplayName}, Icon: {NewIconPath}",
                    oldDisplayName, oldIconPath, displayName, iconPath.Value);
            }

            if (updated)
            {
                RegisterSyncRoot(syncRootInformation);
                _logger.Log(LogType.Information, "Sync root with ID : {SyncRootId} was updated with new display info.", syncRootId);
                // Uses the stored root path, which tells the shell to refresh the root's
                // association.
                NotifyShellOfSyncRootUpdate(syncRootInformation.Path.Path);
            }
        }

        private void NotifyShellOfSyncRootUpdate(string workspacePath)
        {
            _shellNotifyQueue.Enqueue(new IShellNotifyAction.AssociationChanged(workspacePath));
            _logger.Log(LogType.Debug, "Shell notification queued for sync root update at {WorkspacePath}", workspacePath);
        }

        public void UnRegister(string syncRootId)
        {
            Check.IsNotNull(syncRootId, nameof(syncRootId));

            UnregisterSyncRoot(syncRootId);
        }

        /// <summary>
        /// Base64 keeps arbitrary stable ids to a fixed character set; for "ab" the middle part is
        /// "YWI=". Result: prefix + encoded id + user postfix.
        /// </summary>
        public string GenerateSyncRootId(string stableId)
        {
            var customIdPart = Convert.ToBase64String(Encoding.UTF8.GetBytes(stableId));
            return syncrootIdPrefix + customIdPart + syncrootIdPostfix;
        }

        #region Wrappers

        public Task<IStorageFolder> GetFolderFromPathAsync(FolderPath path)
        {
            Check.IsNotNull(path, nameof(path));
            return _storageProvider.GetFolderFromPathAsync((string)path);
        }

        public StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder)
        {
            Check.IsNotNull(folder, nameof(folder));
            return _storageProvider.GetSyncRootInformationForFolder(folder);
        }

        #endregion

        /// <summary>
        /// Routes an action through the typed wrapper so both share one translation rule.
        /// </summary>
        private static void InvokeTranslatingOSException(Action action)
        {
            _ = InvokeTranslatingOSException(action.ToFunc());
        }

        private static T InvokeTranslatingOSException<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception exception) when (exception is COMException || exception is UnauthorizedAccessException)
            {
                throw new CloudFileApiException(exception.Message, exception, CloudFileApiExceptionType.UnauthorizedAccess);
            }
        }

        #region Private Methods

        private void UnregisterSyncRoot(string syncRootId)
        {
            InvokeTranslatingOSException(() => _storageProvider.UnregisterSyncRoot(syncRootId));
        }

        private void RegisterSyncRoot(StorageProviderSyncRootInfo syncRootInfo)
        {
            InvokeTranslatingOSException(() =>_storageProvider.RegisterSyncRoot(syncRootInfo));
        }

        private StorageProviderSyncRootInfo GetSyncRootInformationById(string syncRootId)
        {
            return InvokeTranslatingOSException(() => _storageProvider.GetSyncRootInformationForId(syncRootId));
        }

        /// <summary>
        /// Maps lookup failures to specific CloudFileApiException types: missing path, denied
        /// access, or other COM error.
        /// </summary>
        private async Task<IStorageFolder> GetStorageFolderFromPathAsync(FolderPath path)
        {
            try
            {
                return await _storageProvider.GetFolderFromPathAsync((string)path).ConfigureAwait(false);
            }
            catch (FileNotFoundException exc)
            {
                throw new CloudFileApiException(exc.Message, exc, CloudFileApiExceptionType.FileNotFound);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new CloudFileApiException(exception.Message, exception, CloudFileApiExceptionType.UnauthorizedAccess);
            }
            catch (COMException exception)
            {
                throw new CloudFileApiException(exception.Message, exception, CloudFileApiExceptionType.UnauthorizedAccess);
            }
        }

        /// <summary>
        /// Updates custom property display names for properties that already exist.
        /// </summary>
        private void UpdateCustomPropertyDisplayNames(
            IEnumerable<StorageProviderItemPropertyDefinition> itemProperties,
            IEnumerable<ShellPropertyDefinition> customProperties,
            out bool updated)
        {
            updated = false;

            foreach (var prop in customProperties)
            {
                // Ids compare with ==, which is case-sensitive, unlike the sync root id checks.
                var existingProperty = itemProperties.FirstOrDefault(p => p.Id == prop.Id);

                // Display names compare case-sensitively, so a change of case counts as a rename.
                if (existingProperty != null && !existingProperty.DisplayNameResource.Equals(prop.DisplayNameResource, StringComparison.Ordinal))
                {
                    existingProperty.DisplayNameResource = prop.DisplayNameResource;
                    updated = true;
                    _logger.Log(LogType.Debug, "Custom property with ID : {0} was renamed to {1}.",
                        existingProperty.Id,
                        existingProperty.DisplayNameResource);
                }
            }
        }

        /// <summary>
        /// Adds new custom properties that don't already exist.
        /// </summary>
        private void AddCustomProperties(
            IList<StorageProviderItemPropertyDefinition> itemProperties,
            IEnumerable<ShellPropertyDefinition> customPropertyDefinitions,
            out bool propertiesAdded)
        {
            // Collected first and appended afterwards so the list is not changed while it is being
            // searched.
            var newProperties = new List<StorageProviderItemPropertyDefinition>();
            foreach (var propDef in customPropertyDefinitions)
            {
                if (!itemProperties.Any(p => p.Id == propDef.Id))
                {
                    var itemProperty = new StorageProviderItemPropertyDefinition
                    {
                        DisplayNameResource = propDef.DisplayNameResource,
                        Id = propDef.Id
                    };
                    newProperties.Add(itemProperty);
                    _logger.Log(LogType.Debug, "Custom property {0} was added.",
                        propDef.DisplayNameResource);
                }
            }

            // True when at least one definition was absent from the registered list.
            propertiesAdded = newProperties.Any();

            // Add all new properties
            foreach (var property in newProperties)
            {
                itemProperties.Add(property);
            }
        }

        #endregion
    }
}
