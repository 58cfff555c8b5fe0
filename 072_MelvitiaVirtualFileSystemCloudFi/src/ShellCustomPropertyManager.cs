/*
 * Publishes lock and naming-compliance status for synced files as custom shell property columns
 * through the Windows storage provider API, and sets or resets custom folder icons. Each file
 * method skips paths the sync filter excludes, resolves the path to a Windows storage item, builds
 * a list of StorageProviderItemProperty values, writes it, and then enqueues an attributes-changed
 * shell notification. The two single-status setters read the other column's current value back
 * from the item and send it along, so both columns are always written together. Expected storage
 * failures are logged as warnings; any other exception reaches the caller.
 */
namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using global::CloudFileApi;
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.Common.Windows;
    using Melvitia.VirtualFileSystem.CloudFileApi.Properties;
    using global::CloudFileApi.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Windows.Storage;
    using Windows.Storage.Provider;
    using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

    /// <summary>
    /// Implements both the read-only and write-only custom property manager contracts, so one
    /// instance serves column definitions and status updates.
    /// </summary>
    internal class ShellCustomPropertyManager : IReadOnlyCustomPropertyManager, IWriteOnlyCustomPropertyManager
    {
        /// <summary>
        /// Folder holding the .ico files named below; it is derived once in the constructor and
        /// combined with icon file names when properties are built.
        /// </summary>
        private readonly FolderPath _iconFolderPath;
        private readonly ILogger _logger;
        private readonly ICfapiSyncFilter _syncFilter;
        private readonly IShellNotifyQueue _shellNotifyQueue;
        private readonly IStorageProvider _storageProvider;
        private readonly IFileSystem _fileSystem;
        private readonly ILongPathHelper _longPathHelper;
        private readonly IReadOnlyFileStatusExecutorFactory _readOnlyFileStatusExecutorFactory;
        private readonly IPlaceholderFactory _placeHolderFactory;
        private readonly IShellCustomIconManager _customIconManager;

        /// <summary>
        /// HRESULT checked by IsExpectedStorageException, so an exception of an unlisted type that
        /// carries this code is still treated as an expected storage failure.
        /// </summary>
        private const Int32 STG_E_ACCESSDENIED = unchecked((Int32)0x80030005);
        /// <summary>
        /// Bit mask tested against the placeholder attributes in UpdateFolderIcon to decide whether
        /// the folder's pin state must be re-applied.
        /// </summary>
        private const Int32 PinnedPlaceholderAttribute = 16;

        public ShellCustomPropertyManager(
            ILogger logger,
            IShellNotifyQueue shellNotifyQueue,
            IStorageProvider storageProvider,
            IFileSystem fileSystem,
            ILongPathHelper longPathHelper,
            IReadOnlyFileStatusExecutorFactory readOnlyFileStatusExecutorFactory,
            ICfapiSyncFilter syncFilter,
            IShellCustomIconManager customIconManager,
            IPlaceholderFactory placeHolderFactory)
        {
            // Every dependency is validated before any field is assigned, so a constructed
            // instance never holds a null collaborator.
            logger.IsNotNull(nameof(logger));
            shellNotifyQueue.IsNotNull(nameof(shellNotifyQueue));
            storageProvider.IsNotNull(nameof(storageProvider));
            fileSystem.IsNotNull(nameof(fileSystem));
            longPathHelper.IsNotNull(nameof(longPathHelper));
            syncFilter.IsNotNull(nameof(syncFilter));
            readOnlyFileStatusExecutorFactory.IsNotNull(nameof(readOnlyFileStatusExecutorFactory));
            customIconManager.IsNotNull(nameof(customIconManager));
            placeHolderFactory.IsNotNull(nameof(placeHolderFactory));

            // The Icons folder is resolved next to the executing assembly's own directory, so the
            // icon files must be deployed beside that assembly.
            string cfapiLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _iconFolderPath = new FolderPath(System.IO.Path.Combine(cfapiLocation, "Icons"));
            // All log lines from this class carry the "ShellPropertyManager" context tag.
            _logger = logger.CreateContextLogger(new[]
            {
                "ShellPropertyManager"
            });
            _shellNotifyQueue = shellNotifyQueue;
            _storageProvider = storageProvider;
            _fileSystem = fileSystem;
            _longPathHelper = longPathHelper;
            _readOnlyFileStatusExecutorFactory = readOnlyFileStatusExecutorFactory;
            _syncFilter = syncFilter;
            _customIconManager = customIconManager;
            _placeHolderFactory = placeHolderFactory;
        }

        /// <summary>
        /// Used as the filter of every catch in this class; an exception that matches none of these
        /// checks is not caught and propagates to the caller.
        /// </summary>
        private static Boolean IsExpectedStorageException(Exception ex) =>
            ex is CloudFileApiException ||
            ex is System.IO.IOException ||
            ex is UnauthorizedAccessException ||
            ex is COMException ||
            ex.HResult == STG_E_ACCESSDENIED;

        /// <summary>
        /// Declares the two shell columns. Their ids must match the Id values set on the properties
        /// built below and the keys looked up in GetLocalStatusProperty.
        /// </summary>
        public IEnumerable<ShellPropertyDefinition> GetCustomPropertyDefinitions() =>
            new List<ShellPropertyDefinition>()
            {
                new ShellPropertyDefinition((Int32)CustomColumnIds.LockStateIcon, "Lock Status"),
                new ShellPropertyDefinition((Int32)CustomColumnIds.ISONamingIcon, "Naming Standards")
            };

        /// <summary>
        /// AvoidSync returns a nullable result; null is treated as not filtered, so the path is
        /// processed.
        /// </summary>
        private Boolean IsFileFiltered(FileSystemPath path) =>
            _syncFilter.AvoidSync(path) ?? false;

        /// <summary>
        /// Sets the lock column while keeping the compliance column as it currently stands on the
        /// item.
        /// </summary>
        public async Task SetLockStatusPropertyAsync(FileSystemPath path, IFileLockInformation lockInformation)
        {
            try
            {
                if (IsFileFiltered(path))
                {
                    return;
                }

                // Null when the path is neither an existing file nor an existing directory; the
                // method then returns without writing or notifying.
                IStorageItem? storageItem = await GetStorageItemAsync(path).ConfigureAwait(false);
                if (storageItem is null)
                {
                    return;
                }

                var storageItemProperties = new List<StorageProviderItemProperty>();

                // Reads the compliance value currently on the item so it is written back together
                // with the new lock value.
                StorageProviderItemProperty? currentComplianceStatus
                    = await GetLocalStatusProperty(storageItem, CustomColumnIds.ISONamingIcon)
                        .ConfigureAwait(false);
                if (currentComplianceStatus != null)
                {
                    storageItemProperties.Add(currentComplianceStatus);
                }

                // Null unless the lock status is Owned or OwnedByAnotherUser; in that case the
                // list carries no lock entry.
                StorageProviderItemProperty? lockStatus = GetLockStatusProperty(lockInformation);
                if (lockStatus != null)
                {
                    storageItemProperties.Add(lockStatus);
                }

                // The list may be empty, for example unlocked with no stored compliance value; it
                // is still written and the shell is still notified.
                await SetItemPropertiesAndNotifyShellAsync(path, storageItemProperties).ConfigureAwait(false);
            }
            catch (Exception e) when (IsExpectedStorageException(e))
            {
                _logger.Warn(e, "Unable to set lock icon to {LockStatus} for {FileName}", lockInformation.LockStatus, path.Value);
            }
        }

        /// <summary>
        /// Mirror of SetLockStatusPropertyAsync: sets the compliance column and carries the current
        /// lock column value along.
        /// </summary>
        public async Task SetComplianceStatusPropertyAsync(FileSystemPath path, IFileComplianceInformation complianceInformation)
        {
            try
            {
                if (IsFileFiltered(path))
                {
                    return;
                }

                IStorageItem? storageItem = await GetStorageItemAsync(path).ConfigureAwait(false);
                if (storageItem is null)
                {
                    return;
                }

                var storageItemProperties = new List<StorageProviderItemProperty>();

                // Null unless the status is NonCompliant.
                StorageProviderItemProperty? complianceStatus = GetComplianceStatusProperty(complianceInformation);
                if (complianceStatus != null)
                {
                    storageItemProperties.Add(complianceStatus);
                }

                // Reads the lock value currently on the item so the write does not leave it out.
                StorageProviderItemProperty? currentLockStatus
                    = await GetLocalStatusProperty(storageItem, CustomColumnIds.LockStateIcon)
                        .ConfigureAwait(false);

                if (currentLockStatus != null)
                {
                    storageItemProperties.Add(currentLockStatus);
                }
                await SetItemPropertiesAndNotifyShellAsync(path, storageItemProperties).ConfigureAwait(false);
            }
            catch (Exception e) when (IsExpectedStorageException(e))
            {
                _logger.Warn(e, "Unable to set compliance status : {complianceInfo} for {FileName}", complianceInformation, path.Value);
            }
        }

        /// <summary>
        /// Builds both columns from the supplied attributes only, without reading back current
        /// values from the item. Only the first attribute of each kind is used; later duplicates
        /// are ignored.
        /// </summary>
        public async Task UpdateFileLocalStateAsync(FileSystemPath path, IEnumerable<IItemAttribute> fileAttributes)
        {
            try
            {
                if (IsFileFiltered(path))
                {
                    return;
                }

                IStorageItem? storageItem = await GetStorageItemAsync(path).ConfigureAwait(false);
                if (storageItem is null)
                {
                    return;
                }

                var storageItemProperties = new List<StorageProviderItemProperty>();

                IFileComplianceInformation complianceInformation = fileAttributes.OfType<IFileComplianceInformation>().FirstOrDefault();
                StorageProviderItemProperty? complianceStatus;
                if (complianceInformation != null)
                {
                    complianceStatus = GetComplianceStatusProperty(complianceInformation);
                    if (complianceStatus != null)
                    {
                        storageItemProperties.Add(complianceStatus);
                    }
                }

                IFileLockInformation lockInformation = fileAttributes.OfType<IFileLockInformation>().FirstOrDefault();
                StorageProviderItemProperty? lockStatus;
                if (lockInformation != null)
                {
                    lockStatus = GetLockStatusProperty(lockInformation);
                    if (lockStatus != null)
                    {
                        storageItemProperties.Add(lockStatus);
                    }
                }
                // Runs even when neither attribute was present, writing an empty list and
                // notifying the shell.
                await SetItemPropertiesAndNotifyShellAsync(path, storageItemProperties).ConfigureAwait(false);
            }
            catch (Exception e) when (IsExpectedStorageException(e))
            {
                _logger.Warn(e, "Unable to update status (e.g. lock and compliance) for {FileName}", path.Value);
            }
        }

        /// <summary>
        /// Returns a lock column property with text and icon, or null when the status has no icon.
        /// </summary>
        private StorageProviderItemProperty? GetLockStatusProperty(IFileLockInformation lockInformation)
        {
            // Column text: the localized "locked by you" resource for Owned, the owner's name for
            // OwnedByAnotherUser, otherwise the enum name.
            string GetLockStatusColumnValue() =>
                lockInformation.LockStatus switch
                {
                    FileLockStatus.Owned => Resources.ShellPropertyFileLockedByYou,
                    FileLockStatus.OwnedByAnotherUser => lockInformation.LockOwner,
                    _ => lockInformation.LockStatus.ToString()
                };

            // Maps the status to an icon file name; any status other than the two lock states
            // yields an empty string.
            string GetLockStatusIcon()
            {
                string lockIcon = string.Empty;
                if (lockInformation.LockStatus == FileLockStatus.OwnedByAnotherUser)
                {
                    lockIcon = "LockedByAnotherUser.ico";
                }
                else if (lockInformation.LockStatus == FileLockStatus.Owned)
                {
                    lockIcon = "Locked.ico";
                }
                return lockIcon;
            }

            string lockedIcon = GetLockStatusIcon();
            // An empty icon name means no property is produced, so only the two lock states ever
            // appear in the column.
            if (!string.IsNullOrEmpty(lockedIcon))
            {
                var lockStatus = new StorageProviderItemProperty
                {
                    Id = (Int32)CustomColumnIds.LockStateIcon,
                    Value = GetLockStatusColumnValue(),
                    IconResource = System.IO.Path.Combine(_iconFolderPath, lockedIcon)
                };
                return lockStatus;
            }
            return default;
        }

        /// <summary>
        /// Only NonCompliant produces a property; every other compliance status returns null.
        /// </summary>
        private StorageProviderItemProperty? GetComplianceStatusProperty(IFileComplianceInformation complianceInformation)
        {
            if (complianceInformation.ComplianceStatus == FileComplianceStatus.NonCompliant)
            {
                var complianceStatus = new StorageProviderItemProperty
                {
                    Id = (Int32)CustomColumnIds.ISONamingIcon,
                    Value = Resources.ISONamingColumnValue_NonCompliant,
                    IconResource = System.IO.Path.Combine(_iconFolderPath, "FileNonCompliant.ico")
                };

                return complianceStatus;
            }

            return default;
        }

        /// <summary>
        /// Looks up one column's stored property on the item. The dictionary is keyed by the column
        /// id converted to its decimal string. Returns null when the item does not implement
        /// IStorageItemProperties, the key is absent, or an expected storage error occurs, which is
        /// logged instead of thrown.
        /// </summary>
        private async Task<StorageProviderItemProperty?> GetLocalStatusProperty(IStorageItem storageItem, CustomColumnIds columnId)
        {
            try
            {
                if (storageItem is IStorageItemProperties itemProperties)
                {
                    IDictionary<string, StorageProviderItemProperty> currentItemProperties
                        = await _storageProvider.GetItemPropertiesAsync(itemProperties).ConfigureAwait(false);

                    if (currentItemProperties.TryGetValue(Convert.ToString((Int32)columnId), out StorageProviderItemProperty? lockStatus))
                    {
                        return lockStatus;
                    }
                }
            }
            catch (Exception ex) when (IsExpectedStorageException(ex))
            {
                _logger.Warn(ex, "Failed to retrieve local StorageProviderItemProperty for : {0} ", columnId);
            }
            return default;
        }

        /// <summary>
        /// Re-resolves the storage item inside the executor's scope because the item may have been
        /// removed since the caller looked it up; in that case it logs at info level and returns
        /// without notifying.
        /// </summary>
        private async Task SetItemPropertiesAndNotifyShellAsync(FileSystemPath path, IEnumerable<StorageProviderItemProperty> storageItemProperties)
        {
            // The write happens inside the scope of an executor created with
            // ReadOnlyOption.Restore for this path, and that executor is disposed before the shell
            // notification is queued.
            using (_readOnlyFileStatusExecutorFactory.Create(ReadOnlyOption.Restore, path))
            {
                IStorageItem? storageItem = await GetStorageItemAsync(path).ConfigureAwait(false);
                if (storageItem is null)
                {
                    _logger.Info("Storage item no longer exists while setting properties for {FileName}", path.Value);
                    return;
                }

                await _storageProvider.SetItemPropertiesAsync(storageItem, storageItemProperties).ConfigureAwait(false);
            }

            // Queued only after SetItemPropertiesAndNotifyShellAsync has written the properties;
            // an exception from the write skips it.
            _shellNotifyQueue.Enqueue(new IShellNotifyAction.AttributesChanged(path));
        }

        /// <summary>
        /// Runs synchronously and returns a completed task; all of its work is done before the
        /// return.
        /// </summary>
        public Task UpdateFolderLocalStateAsync(FileSystemPath path, IEnumerable<IItemAttribute> folderAttributes)
        {
            // When setting an icon, the pinned bit is read before the icon changes so the pin
            // state can be applied again afterwards. When bSetIcon is false, the folder icon is
            // only reset and no placeholder is opened.
            void UpdateFolderIcon(FileRelativePath folderPath, bool bSetIcon, FilePath fullIconPath)
            {
                if (bSetIcon)
                {
                    using (IPlaceholder placeHolder = _placeHolderFactory.OpenPlaceholder(folderPath))
                    {
                        // Example: attributes 0x11 masked with 16 give 16, so the folder counts as
                        // pinned; 0x01 masked with 16 give 0, so it does not.
                        bool IsFolderPinned = ((Int32)placeHolder.GetPlaceholderAttributes() & PinnedPlaceholderAttribute)
                                            == PinnedPlaceholderAttribute;
                        
                        _customIconManager.SetCustomFolderIcon(folderPath, fullIconPath);
                        SetDesktopIniPinStateToExcluded(folderPath);
                        
                        if (IsFolderPinned)
                        {
                            placeHolder.SetPinState();
                        }
                    }
                }
                else
                {
                    _customIconManager.ResetFolderIcon(folderPath);
                }
            }

            void SetDesktopIniPinStateToExcluded(FileRelativePath folderPath)
            {
                // Targets the desktop.ini inside the folder itself; the Try call is used so this
                // step does not throw from here.
                _placeHolderFactory.TrySetPlaceholderPinStateToExcluded(System.IO.Path.Combine(folderPath, "desktop.ini"));
            }

            try
            {
                // The incoming path value is wrapped as a relative path for the placeholder and
                // icon calls.
                var relativeFolderPath = new FileRelativePath(path.Value);

                foreach (IItemAttribute folderAttribute in folderAttributes)
                {
                    if (folderAttribute is IFolderNamingStandard namingStandard)
                    {
                        // A folder with a naming standard gets the check-mark icon; without one
                        // its custom icon is reset.
                        UpdateFolderIcon(relativeFolderPath, namingStandard.HasNamingStandard, System.IO.Path.Combine(_iconFolderPath, "FolderWithCheckMark.ico").ToFilePath());
                    }
                    else if (folderAttribute is IItemIconInformation customIconAttribute)
                    {
                        // An icon attribute with a default path is skipped, so the icon is neither
                        // set nor reset.
                        if (customIconAttribute.IconPath != default)
                        {
                            UpdateFolderIcon(relativeFolderPath, true, customIconAttribute.IconPath);
                        }
                    }
                }

                // The notification is queued even when no attribute matched and nothing changed.
                var attributesChanged = new IShellNotifyAction.AttributesChanged(path);
                _shellNotifyQueue.Enqueue(attributesChanged);

                _logger.Info("Folder state was updated for {folder}", path.Value);
            }
            catch (Exception e) when (IsExpectedStorageException(e))
            {
                _logger.Warn(e, "Unable to update folder state for folder : {folderPath}", path.Value);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Existence is checked on the extended path, but the storage item is opened through the
        /// short path form returned by the long path helper. Files are checked before directories,
        /// and null is returned when neither exists.
        /// </summary>
        private async Task<IStorageItem?> GetStorageItemAsync(FileSystemPath path)
        {
            var extendedPath = path.GetExtendedPath();
            string shortPath = _longPathHelper.GetShortPath(extendedPath);

            if (_fileSystem.FileExists(extendedPath))
            {
                return await _storageProvider.GetFileFromPathAsync(shortPath).ConfigureAwait(false);
            }

            if (_fileSystem.DirectoryExists(extendedPath))
            {
                return await _storageProvider.GetFolderFromPathAsync(shortPath).ConfigureAwait(false);
            }

            return null;
        }
    }
}
