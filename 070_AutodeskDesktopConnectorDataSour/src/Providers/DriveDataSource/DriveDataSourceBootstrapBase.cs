/*
 * Adapts the host's add-in data source interface to a DriveDataSource implementation. Host calls
 * convert ProviderViews arguments to API types, call the matching method on Implementation, and
 * convert the result back. Initialize must run first: it reads host information, records the
 * provider and core assembly versions into DataSourceInstanceInformation, and gives the
 * implementation a configuration holding the shared login notifier. Most later calls combine the
 * host's execution context with those two stored values in a new ExecutionContext. They then hand
 * the work to ApiWrapper.Execute along with a logger, Implementation.ExecuteApiMethodWrapper and
 * the interface method's name. Where the implementation returns null, many methods substitute a
 * neutral value such as Item.Null, an empty array or a failed command result.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using IExecutionContext = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext;
using KeyValuePair = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Being abstract, it is used through a subclass: the concrete type's assembly is what
    /// Initialize reads for the provider's file version, while this base type's assembly supplies
    /// the core product version.
    /// </summary>
    public abstract class DriveDataSourceBootstrapBase : IDriveDataSource
    {
        /// <summary>
        /// Created with the instance, so SingleSignOnLoginStatusChanged can use it even before
        /// Initialize; Initialize passes this same object into DataSourceConfiguration, which is
        /// how login changes from the host reach the configuration given to the implementation.
        /// </summary>
        private readonly LoginStatusChangeNotifier _loginStatusChangeNotifier = new LoginStatusChangeNotifier();

        /// <summary>
        /// Must be assigned before Initialize, because Initialize reads
        /// Implementation.RequestIdName directly and the forwarding methods dereference it; a null
        /// value ends in a NullReferenceException.
        /// </summary>
        public DriveDataSource Implementation { get; set; }

        /// <summary>
        /// Both this and DataSourceInstanceInformation are filled only by Initialize; calls made
        /// before it pass null host and instance information into their new ExecutionContext.
        /// </summary>
        internal Common.HostInformation HostInformation { get; set; }
        internal DataSourceInstanceInformation DataSourceInstanceInformation { get; set; } = null;

        /// <summary>
        /// Sets up the stored state that later calls depend on, then forwards to
        /// Implementation.Initialize with a context built from the host's execution context and a
        /// configuration built from the initialization information.
        /// </summary>
        public void Initialize(IExecutionContext executionContext, ProviderInitializationInformation initializationInformation)
        {
            // Uses a logger built from the instance name and the core services in the
            // initialization information, unlike the other methods, which read
            // Implementation.CoreServices?.Logger.
            var logger = new Logger(initializationInformation.DataSourceInstanceName, initializationInformation.CoreServices.Logger);

            // Kept on the instance because the later ExecutionContext constructions reuse it
            // instead of reading it again.
            HostInformation = Common.HostInformation.CreateFromHostFile();

            // GetType() resolves to the concrete subclass, so providerExe describes the provider's
            // assembly, while dataSourceCore describes the assembly holding this base class; if
            // both live in one assembly, the two reads target the same file.
            var providerExe = FileVersionInfo.GetVersionInfo(this.GetType().Assembly.Location);
            var dataSourceCore = FileVersionInfo.GetVersionInfo(typeof(DriveDataSourceBootstrapBase).Assembly.Location);

            // Records the connector type, the implementation's request id name, the provider's
            // file version and the core's product version; this one object is reused in the
            // context of every later call that builds one.
            DataSourceInstanceInformation = new DataSourceInstanceInformation(
                DataSourceInstanceInformation.Type.Connector,
                Implementation.RequestIdName,
                providerExe.FileVersion,
                dataSourceCore.ProductVersion);

            // This first context is also the one passed to ApiWrapper.Execute for Initialize
            // itself.
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            var dataSourceConfiguration = new DataSourceConfiguration(initializationInformation, _loginStatusChangeNotifier);

            // The work is handed to ApiWrapper.Execute as a delegate, together with the logger,
            // the context, the implementation's ExecuteApiMethodWrapper and the entry point's
            // name; the methods below follow the same pattern.
            ApiWrapper.Execute(
                () => Implementation.Initialize(context, dataSourceConfiguration),
                logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Initialize));
        }

        /// <summary>
        /// The host supplies no execution context here, so null is passed as the context; the
        /// logger is read through CoreServices?. so a missing CoreServices yields a null logger
        /// instead of a throw at this point.
        /// </summary>
        public ProviderViews.DataSourceInformation GetInformation()
        {
            return ApiWrapper.Execute(
                () => Implementation.GetInformation().ToProviderViews(),
                Implementation.CoreServices?.Logger,
                null,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetInformation));
        }

        public ProviderViews.Item[] GetChildren(IExecutionContext executionContext, ProviderViews.Item parentItem, bool containerOnly)
        {
            // A fresh ExecutionContext is built per call, combining the host's per-call context
            // with the host and instance information stored by Initialize.
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // The host's parent item is wrapped into the API Item type; a null result
                    // stays null through the ?. conversion, so the host receives a null array
                    // rather than an empty one.
                    var result = Implementation.GetChildren(context, new Item(parentItem), containerOnly);
                    return result?.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetChildren));
        }

        public GetPropertyResponse GetPropertiesForItems(
            IExecutionContext executionContext,
            ProviderViews.Item[] items,
            Identifier[] propertyDefinitionIds,
            GetPropertySettings settings)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            // Each property definition identifier is reduced to its Id before the call;
            // propertyDefinitionIds is dereferenced without a null check, so it must be non-null,
            // while a null items array is passed on as null. A null response becomes the default
            // value of GetPropertyResponse.
            return ApiWrapper.Execute(
                () => Implementation.GetPropertyValues(context, items?.ToAPI(), propertyDefinitionIds.Select(i => i.Id).ToArray(), new GetPropertyValuesSettings(settings))?.ToProviderViews() ?? default(GetPropertyResponse),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetPropertiesForItems));
        }

        public ItemDataResponse GetItemFromData(IExecutionContext executionContext, string data)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(() =>
            {
                var response = Implementation.GetItemFromData(context, data);
                // A null response from the implementation is reported to the host as NotSupported
                // with the Item.Null sentinel rather than as a null response.
                if (response == null)
                {
                    return new ItemDataResponse(DataFormatStatus.NotSupported, ProviderViews.Item.Null);
                }

                var item = response.Item?.ToProviderViews() ?? ProviderViews.Item.Null;
                // The data format is converted by a numeric enum cast, so the API enum and
                // DataFormatStatus must keep matching underlying values; a response without an
                // item still carries its format, paired with Item.Null.
                return new ItemDataResponse((DataFormatStatus)response.DataFormat, item);
            },
            Implementation.CoreServices?.Logger,
            context,
            Implementation.ExecuteApiMethodWrapper,
            nameof(GetItemFromData));
        }

        public ProviderViews.Command[] GetCommands(IExecutionContext executionContext, ProviderViews.CommandContext commandContext, ProviderViews.Command[] currentCommands)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // The commands the host already has are converted to API commands and given to
                    // the implementation alongside the wrapped command context; a null array stays
                    // null.
                    var commands = Implementation.GetCommands(context, new CommandContext(commandContext), currentCommands?.ToAPI());
                    return commands?.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetCommands));
        }

        public ProviderViews.CommandResult ExecuteCommand(IExecutionContext executionContext, string commandId, ProviderViews.CommandContext commandContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.ExecuteCommand(context, commandId, new CommandContext(commandContext));
                    // A null result becomes a CommandResult with FailWithMessage, a false flag and
                    // null for the other three fields; Delete, Move and Rename use the same
                    // fallback.
                    return result?.ToProviderViews() ?? new ProviderViews.CommandResult(null, null, null, CommandStatus.FailWithMessage, false);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(ExecuteCommand));
        }

        public ProviderViews.Item GetOrCreateFolder(IExecutionContext executionContext, ProviderViews.FolderRelativePath path)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // The host path is converted through its string form into the
                    // Autodesk.Common.IO path type; a null item becomes Item.Null rather than
                    // null.
                    var item = Implementation.GetOrCreateFolder(context, new Autodesk.Common.IO.FolderRelativePath((string)path));
                    return item?.ToProviderViews() ?? ProviderViews.Item.Null;
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetOrCreateFolder));
        }

        public ProviderViews.Item[] GetItemsByPaths(IExecutionContext executionContext, ProviderViews.RelativePath[] paths)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // A null paths array reaches the implementation as null, and a null result is
                    // returned to the host as null.
                    var result = Implementation.GetItemsByPaths(context, paths?.ToAPI());
                    return result?.ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetItemsByPaths));
        }

        public IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(IExecutionContext executionContext, Identifier[] itemIds)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // Each Identifier is unwrapped to its Id; a null itemIds array passes through
                    // as null.
                    var result = Implementation.GetItemsByPermanentIds(context, itemIds?.Select(i => i.Id).ToArray());
                    // Pairs whose item is null are dropped, so the reply can be shorter than the
                    // request: for three ids where one resolves to null, two pairs come back. A
                    // null result gives a null array.
                    return result?.Where(kvp => kvp.Value != null).Select(kvp => new IdentifierAndItemKeyValuePair(new Identifier(kvp.Key), kvp.Value.ToProviderViews())).ToArray();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetItemsByPermanentIds));
        }

        public string GetProviderPermanentId(IExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.GetDataSourcePermanentId(context),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetProviderPermanentId));
        }

        public string GetItemPermanentId(IExecutionContext executionContext, ProviderViews.Item item)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.GetItemPermanentId(context, new Item(item)),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetItemPermanentId));
        }

        public ProviderViews.DownloadResponse Download(IExecutionContext executionContext, ProviderViews.Item item, ProviderViews.FilePath filePath)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // The file path is converted through its string form; a null result becomes
                    // the default DownloadResponse value.
                    var result = Implementation.Download(context, new Item(item), new Autodesk.Common.IO.FilePath((string)filePath));
                    return result?.ToProviderViews() ?? default(ProviderViews.DownloadResponse);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Download));
        }

        public ProviderViews.UploadResponse Upload(IExecutionContext executionContext, ProviderViews.Item container, ProviderViews.FilePath filePath, ProviderViews.ExistingItemInformation itemExistence, ProviderViews.ReferencedItem[] children, ProviderViews.ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // Properties are gathered into a dictionary keyed by name with
                    // case-insensitive comparison, so two properties whose names differ only in
                    // letter case make ToDictionary throw an ArgumentException; a null properties
                    // array gives a null dictionary.
                    var result = Implementation.Upload(context, new Item(container),
                        new Autodesk.Common.IO.FilePath((string)filePath),
                        new ExistingItemInformation(itemExistence),
                        children?.ToAPI(),
                        circularReferencesToUploadedItem?.ToAPI(),
                        properties?.ToAPI().ToDictionary(kvp => kvp.Name, kvp => kvp.Value, StringComparer.OrdinalIgnoreCase));
                    // A null result is reported as NoChange with Item.Null rather than as a
                    // failure.
                    return result?.ToProviderViews() ?? new ProviderViews.UploadResponse(ProviderViews.Item.Null, UploadedItemStatus.NoChange, null);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Upload));
        }

        public ProviderViews.CommandResult Delete(IExecutionContext executionContext, ProviderViews.Item[] itemsToDelete)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.Delete(context, itemsToDelete?.ToAPI());
                    return result?.ToProviderViews() ?? new ProviderViews.CommandResult(null, null, null, CommandStatus.FailWithMessage, false);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Delete));
        }

        public ProviderViews.CommandResult Move(IExecutionContext executionContext, ProviderViews.Item[] itemsToMove, ProviderViews.Item targetLocation)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.Move(context, itemsToMove?.ToAPI(), new Item(targetLocation));
                    return result?.ToProviderViews() ?? new ProviderViews.CommandResult(null, null, null, CommandStatus.FailWithMessage, false);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Move));
        }

        public ProviderViews.CommandResult Rename(IExecutionContext executionContext, ProviderViews.Item itemToRename, string newName)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.Rename(context, new Item(itemToRename), newName);
                    return result?.ToProviderViews() ?? new ProviderViews.CommandResult(null, null, null, CommandStatus.FailWithMessage, false);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Rename));
        }

        public ProviderViews.GetReferenceResponse GetReferences(IExecutionContext executionContext, ProviderViews.Item[] items)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.GetReferences(context, items?.ToAPI());
                    // A null result becomes a response of five empty arrays, so the host can
                    // iterate every part without a null check.
                    return result?.ToProviderViews() ?? new ProviderViews.GetReferenceResponse(Array.Empty<ProviderViews.Item>(), Array.Empty<ProviderViews.Reference>(), Array.Empty<ProviderViews.MissingReference>(), Array.Empty<ProviderViews.GetReferenceError>(), Array.Empty<ProviderViews.Item>());
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetReferences));
        }

        public KeyValuePair[] ExecuteMethod(IExecutionContext executionContext, string method, KeyValuePair[] parameters)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var result = Implementation.ExecuteMethod(context, method, parameters?.ToAPI());
                    // A null result becomes an empty array rather than null, unlike GetChildren or
                    // GetItemsByPaths.
                    return result?.ToProviderViews() ?? Array.Empty<KeyValuePair>();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(ExecuteMethod));
        }

        public byte[] GetThumbnail(IExecutionContext executionContext, ProviderViews.Item item, int maximumSize)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            // The byte array from the implementation is returned unchanged, null included;
            // maximumSize is passed on as given.
            return ApiWrapper.Execute(
                () => Implementation.GetThumbnail(context, new Item(item), maximumSize),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetThumbnail));
        }

        public ProviderViews.VersionInformation GetVersionInformation(
            IExecutionContext executionContext,
            ProviderViews.Item item,
            ProviderViews.FilePath localFileName,
            DateTime versionIdentityCreateDate,
            DateTime versionIdentityLastModifiedDate,
            DateTime currentLastModifiedDate,
            KeyValuePair[] versionIdentityProperties)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(() =>
                {
                    // Version identity properties are keyed case-insensitively by Key, so keys
                    // differing only in case make ToDictionary throw; the implementation's result
                    // goes straight to ToProviderViews with no null fallback, unlike most methods
                    // here.
                    return Implementation.GetVersionInformation(context, new Item(item),
                        new Autodesk.Common.IO.FilePath((string)localFileName),
                        versionIdentityCreateDate,
                        versionIdentityLastModifiedDate,
                        currentLastModifiedDate,
                        (versionIdentityProperties?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.OrdinalIgnoreCase))).ToProviderViews();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetVersionInformation));
        }

        public void SignOut(IExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            ApiWrapper.Execute(
                () => Implementation.SignOut(context),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(SignOut));
        }

        public void SignIn(IExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            ApiWrapper.Execute(
                () => Implementation.SignIn(context),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(SignIn));
        }

        public void About(IExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            ApiWrapper.Execute(
                () => Implementation.About(context),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(About));
        }

        public string GetInventorProjectFile(IExecutionContext executionContext, ProviderViews.RelativePath relativePathOfItem)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            // The returned value is cast to FileSystemPath and its string Value handed back; when
            // the cast yields null, the host gets a null string.
            return ApiWrapper.Execute(
                () => ((FileSystemPath)Implementation.GetInventorProjectFile(context, new Autodesk.Common.IO.RelativePath((string)relativePathOfItem)))?.Value,
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetInventorProjectFile));
        }

        public KeyValuePair[] GetOverridePathPrefixForRelatedData(IExecutionContext executionContext, ProviderViews.RelativePath[] path)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var res = Implementation.GetOverridePathPrefixForRelatedData(context, path?.ToAPI());
                    // Each pair's path key is flattened to its string Value for the host; a null
                    // result gives a null array.
                    return res?.Select(kvp => new KeyValuePair(kvp.Key.Value, kvp.Value)).ToArray();
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetOverridePathPrefixForRelatedData));
        }

        public ProviderViews.AllowedFileOperationResults IsFileOperationAllowed(IExecutionContext executionContext, ProviderViews.RelativePath[] sourceItems, ProviderViews.FolderRelativePath targetFolder, FileOperations allowedOperations)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    // The requested operations are cast between the host's FileOperations and the
                    // API's FileOperation enum, which relies on matching flag values; a null
                    // result means FileOperations.None with an empty string.
                    var res = Implementation.IsFileOperationAllowed(context, sourceItems?.ToAPI(), new Autodesk.Common.IO.FolderRelativePath((string)targetFolder), (FileOperation)allowedOperations);
                    return res?.ToProviderViews() ?? new ProviderViews.AllowedFileOperationResults(FileOperations.None, string.Empty);
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(IsFileOperationAllowed));
        }

        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            // Like GetInformation, this has no execution context, so null is passed as the
            // context.
            return ApiWrapper.Execute(
                () => Implementation.GetPropertyDisplayNameFromSystemName(systemName),
                Implementation.CoreServices?.Logger,
                null,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetPropertyDisplayNameFromSystemName));
        }

        public ProviderViews.Item NewFolder(IExecutionContext executionContext, ProviderViews.Item parentFolder, string desiredPrefix, ProviderViews.RelativePath[] existingItemsWithPrefix)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () =>
                {
                    var item = Implementation.NewFolder(context, new Item(parentFolder), desiredPrefix, existingItemsWithPrefix?.ToAPI());
                    // The prefix and the existing items with that prefix go to the implementation
                    // unchanged apart from type conversion; a null item becomes Item.Null.
                    return item?.ToProviderViews() ?? ProviderViews.Item.Null;
                },
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(NewFolder));
        }

        public void Shutdown(IExecutionContext executionContext)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            // Only forwards; HostInformation and DataSourceInstanceInformation stay set
            // afterwards.
            ApiWrapper.Execute(
                () => Implementation.Shutdown(context),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(Shutdown));
        }

        public ProviderViews.TranslationResponse TranslateItem(IExecutionContext executionContext, ProviderViews.Item item, string translationType, string outputPath, KeyValuePair[] customParameters)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            // TranslateItem, GetUploadSettings, LockFile, UnlockFile and GetLockStatus pass the
            // implementation's result straight to ToProviderViews, with no substitute value for
            // null.
            return ApiWrapper.Execute(
                () => Implementation.TranslateItem(context, new Item(item), translationType, outputPath, customParameters?.ToAPI()).ToProviderViews(),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(TranslateItem));
        }

        public ProviderViews.UploadSettings GetUploadSettings(IExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.GetUploadSettings(context, fileSizesInNextLevel).ToProviderViews(),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetUploadSettings));
        }

        public ProviderViews.LockResponse LockFile(IExecutionContext executionContext, ProviderViews.Item item)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.LockFile(context, new Item(item)).ToProviderViews(),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(LockFile));
        }

        public ProviderViews.LockResponse UnlockFile(IExecutionContext executionContext, ProviderViews.Item item)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.UnlockFile(context, new Item(item)).ToProviderViews(),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(UnlockFile));
        }

        public ProviderViews.LockStatusResponse GetLockStatus(IExecutionContext executionContext, ProviderViews.Item[] items)
        {
            var context = new ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);

            return ApiWrapper.Execute(
                () => Implementation.GetLockStatus(context, items?.ToAPI()).ToProviderViews(),
                Implementation.CoreServices?.Logger,
                context,
                Implementation.ExecuteApiMethodWrapper,
                nameof(GetLockStatus));
        }

        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            // Not routed through ApiWrapper and builds no context; it only raises the event on the
            // notifier that Initialize placed in the configuration given to the implementation.
            _loginStatusChangeNotifier.FireLoginStatusChangedEvent(isLoggedIn);
        }
    }
}
