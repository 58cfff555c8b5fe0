using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>
    ///     Base Plug-in class for Drive Bridges plug-ins.
    /// </summary>
    public abstract class DriveDataSourceBridge
    {
        private Func<string, int?> _checkSumCalculator;

        /// <summary>
        ///     A native identifier is the most precise method to uniquely address a data source, such as a DropBox ID. However, out
        ///     of convenience, you may want to employ a more familiar or user friendly identification method, such as a path.
        ///     In the implementation of <see cref="IDriveDataSource" /> one method must be used for addressing, and it is exposed
        ///     as <see cref="IDriveDataSource.IsAddressable" />.
        /// </summary>
        public abstract string RequestIdName { get; }

        /// <summary>
        ///     Gets or sets the logger used when this Bridge is executed.
        /// </summary>
        public ILogger Logger { get; private set; }

        /// <summary>
        ///     Initializes the Bridge.
        /// </summary>
        /// <param name="executionContext">
        ///     Must not be <c>null</c>. In some scenarios the values may not be populated in the bridge,
        ///     so it is important to check the values in the execution context before use.
        /// </param>
        /// <param name="logger">
        ///     The logger to use to log arbitrary information to Resolve, or <c>null</c> to specify that no
        ///     logging is desired.
        /// </param>
        public virtual void Initialize(ExecutionContext executionContext, ILogger logger)
        {
            // The default checksum is CRC32 over the file at the given path; InitializeInternal
            // lets a different calculator be supplied.
            InitializeInternal(logger, Checksum.TryCalculateCrc32);
        }

        /// <summary>
        ///     Initializes this configuration bridge. This may be called multiple times, but initialize should only happen the
        ///     first time.
        /// </summary>
        /// <param name="logger">
        ///     The logger to use to log arbitrary information to Resolve, or <c>null</c> to specify that no
        ///     logging is desired.
        /// </param>
        internal void InitializeInternal(ILogger logger, Func<string, int?> checkSumCalculator)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            // The calculator is stored before the logger is assigned, so a null calculator throws
            // and leaves Logger untouched.
            _checkSumCalculator = checkSumCalculator ?? throw new ArgumentNullException(nameof(checkSumCalculator));

            AssemblyCultureSingleton.Initialize();

            Logger = logger;

            // Logger is never null here because of the check above; the null-conditional call has
            // no effect.
            Logger?.Log(LogType.Info, "Initializing {BridgeName} Bridge", this.GetType().Name);
        }

        /// <summary>
        ///     Gets whether this <see cref="DriveDataSourceBridge" /> can resolve <see cref="IDriveDataSource" /> instances with
        ///     the class of <paramref name="source" /> and <paramref name="destination" /> for the
        ///     <paramref name="bridgeOperation" />
        /// </summary>
        /// <param name="executionContext">DLL Marshalling Execution Context<see cref="API.Common.ExecutionContext" /></param>
        /// <param name="source">
        ///     The source <see cref="DataSourceInformation" /> that is used to distinguish
        ///     <see cref="DriveDataSourceBridge" /> instances. Must not be <c>null</c>.
        /// </param>
        /// <param name="destination">
        ///     The destination <see cref="DataSourceInformation" /> that is used to distinguish
        ///     <see cref="DriveDataSourceBridge" /> instances. Must not be <c>null</c>.
        /// </param>
        /// <param name="bridgeOperation">The <see cref="BridgeOperation" /> that is used to distinguish <see cref="DriveDataSourceBridge" /> instances.</param>
        /// <returns>
        ///     <c>true</c> if this <see cref="DriveDataSourceBridge" /> supports providers with the class of
        ///     <paramref name="source" /> and <paramref name="destination" /> for the <paramref name="bridgeOperation" />,
        ///     otherwise <c>false</c>.
        /// </returns>
        /// <seealso cref="DataSourceInformation" />
        /// <seealso cref="BridgeOperation" />
        public abstract bool SupportsDataSources(ExecutionContext executionContext, DataSourceInformation source,
            DataSourceInformation destination, BridgeOperation bridgeOperation);

        /// <summary>
        ///     Gets whether the items can be uploaded. If no, returns identities of items that can be skipped.
        /// </summary>
        /// <param name="executionContext">DLL Marshalling Execution Context<see cref="API.Common.ExecutionContext" /></param>
        /// <param name="source">
        ///     The source <see cref="IDriveDataSource" /> that provides the items. Must not be <c>null</c>.
        /// </param>
        /// <param name="destination">The destination where the items will be uploaded.</param>
        /// <param name="dataSourceRelationship">The data source relationship.</param>
        /// <param name="items">
        ///     The <see cref="IEnumerable{T}" /> of <see cref="UploadableItem" /> instances that potentially is
        ///     <see cref="SkipUploadItem" /> instances.
        /// </param>
        /// <returns>The skipped items</returns>
        public virtual ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext,
            IDriveDataSource source, IDriveDataSource destination, DataSourceRelationship dataSourceRelationship,
            IEnumerable<UploadableItem> items)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));

            // Enumerates items once here and again below, so callers should pass a collection that
            // can be enumerated more than once.
            if (items == null || !items.Any())
                return new ShouldUploadItemsResponse();

            // Relative paths are compared with leading and trailing backslashes removed, so
            // "\a\b.txt\" and "a\b.txt" map to the same key "a\b.txt".
            const char SlashChar = '\\';
            // Deferred query: it is re-run by each Any and ToArray call below.
            var uploadableItemsWithDestinationFile =
                items.Where(item => item.DestinationItem != null).Select(item => item.SourceItem);

            // There are files which are checked if they were already uploaded. We collect their relative 
            // path in this dictionary.
            var addressableItems = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);

            // Now check in source data source if there ia a related file to a relative path of file to upload.
            // Store this source files using their relative path as a dictionary key.
            if (uploadableItemsWithDestinationFile.Any())
            {
                IEnumerable<Item> items2Upload = uploadableItemsWithDestinationFile.ToArray();
                // For peers, fresh copies of the items are fetched from the source by path, so the
                // timestamps compared below are the source's current ones instead of those carried
                // by the upload request.
                if (dataSourceRelationship == DataSourceRelationship.Peers)
                {
                    items2Upload = source.GetItemsByPaths(
                        executionContext,
                        items2Upload.Select(i => i.RelativePath).ToArray());
                }

                // A null result from GetItemsByPaths leaves the dictionary empty, so nothing is
                // skipped. When two items share a trimmed path, the last one wins.
                if (items2Upload != null)
                    foreach (var sourceItem in items2Upload)
                        addressableItems[sourceItem.RelativePath.Value.Trim(SlashChar)] = sourceItem;
            }

            // If there are source files with the same relative path, check their date stamps. 
            // If they match skip the file.

            var skipUploadList = new List<SkipUploadItem>();

            foreach (var uploadableItem in items)
            {
                var uploadableItemRelativePath = uploadableItem.SourceItem.RelativePath.Value.Trim(SlashChar);
                var exists = addressableItems.TryGetValue(uploadableItemRelativePath, out var sourceItem);
                var destinationItem = uploadableItem.DestinationItem;
                // Items with no destination, or with no matching source item, are never skipped
                // and therefore get uploaded.
                if (!exists || destinationItem == null)
                    continue;

                // Both times must match exactly, to the tick; a difference in either one means the
                // item is uploaded.
                var skip = sourceItem.CreateTime.Equals(destinationItem.CreateTime) &&
                           sourceItem.LastModifiedTime.Equals(destinationItem.LastModifiedTime);


                if (skip)
                {
                    var skipItem = new SkipUploadItem(uploadableItem.SourceItem, destinationItem);
                    skipUploadList.Add(skipItem);
                }
            }

            return new ShouldUploadItemsResponse(skipUploadList);
        }

        /// <summary>
        ///     Inform the source Drive Provider that the upload was completed.
        /// </summary>
        /// <param name="executionContext">DLL Marshalling Execution Context<see cref="API.Common.ExecutionContext" /></param>
        /// <param name="source">
        ///     The source <see cref="IDriveDataSource" />. Must not be <c>null</c>.
        /// </param>
        /// <param name="destination">The destination where the uploaded items are located.</param>
        /// <param name="dataSourceRelationship">The data source relationship.</param>
        /// <param name="items">
        ///     The <see cref="IEnumerable{T}" /> of <see cref="UploadedItem" /> instances.
        /// </param>
        public virtual void UploadCompleted(
            ExecutionContext executionContext,
            IDriveDataSource source,
            IDriveDataSource destination,
            DataSourceRelationship dataSourceRelationship,
            IEnumerable<UploadedItem> items)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // Only peer relationships are reported back to the source; for any other relationship
            // this method does nothing beyond the argument checks.
            if (dataSourceRelationship != DataSourceRelationship.Peers)
                return;

            foreach (var item in items)
            {
                var sourceItem = item.SourceItem;
                // Non-addressable items are skipped because the source cannot be told which item
                // the report refers to.
                if (!sourceItem.IsAddressable)
                    continue;

                // Need to convert date times to timestamps.
                var destinationItem = item.DestinationItem;
                // The destination times are sent as "CreateTime" and "LastModifiedTime", and the
                // source times under the "Source" names.
                var destinationCreateTimestamp = ConvertDateTimeToString(destinationItem.CreateTime);
                var destinationLastModifiedTimestamp = ConvertDateTimeToString(destinationItem.LastModifiedTime);

                var sourceCreateTimestamp = ConvertDateTimeToString(sourceItem.CreateTime);
                var sourceLastModifiedTimestamp = ConvertDateTimeToString(sourceItem.LastModifiedTime);

                // Null when FilePath is null or the calculator returns null; the property is then
                // sent with a null value.
                var checkSum = CalculateChecksumStringProperty(item.FilePath);

                var executionContextPairs = new List<StringProperty>
                {
                    new StringProperty("Id", item.SourceItem.Id),
                    new StringProperty("CreateTime", destinationCreateTimestamp),
                    new StringProperty("LastModifiedTime", destinationLastModifiedTimestamp),
                    new StringProperty("SourceCreateTime", sourceCreateTimestamp),
                    new StringProperty("SourceLastModifiedTime", sourceLastModifiedTimestamp),
                    new StringProperty("SourceOriginalChecksum", checkSum)
                };

                if (item.Properties != null)
                    foreach (var fileMeta in item.Properties)
                        executionContextPairs.Add(
                            new StringProperty("CFileMetaProperty:" + fileMeta.Name, fileMeta.Value));

                // One call is made per item, so a failure on one item stops reporting for all the
                // items after it.
                source.ExecuteMethod(executionContext, "UploadFromWorkspaceCompleted", executionContextPairs.ToArray());
            }
        }

        private string CalculateChecksumStringProperty(FilePath path)
        {
            if (path == null)
                return null;

            var checkSum = _checkSumCalculator.Invoke(path);
            // Formatted with the invariant culture so that Convert.ToInt32 in GetLocalState can
            // parse it back; negative CRC values keep their sign.
            return checkSum?.ToString(CultureInfo.InvariantCulture);
        }

        private static string ConvertDateTimeToString(DateTime dateTime)
        {
            // Round-trip "o" format keeps ticks and the DateTime kind, for example
            // 2020-01-02T03:04:05.0000000Z for a UTC value.
            return dateTime.ToString("o", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Determines the local state of an item by comparing the item in the primary data source with the item in the
        ///     workspace.
        /// </summary>
        /// <param name="executionContext">DLL Marshalling Execution Context<see cref="API.Common.ExecutionContext" /></param>
        /// <param name="primaryProvider">The primary data source</param>
        /// <param name="primaryItem">The item located within the primary data source.</param>
        /// <param name="workspaceProvider">
        ///     The workspace <see cref="IDriveDataSource" />, that could be nested in the primary provider, or entirely
        ///     independent.
        /// </param>
        /// <param name="workspaceItem">The item impacting the cache within the workspace.</param>
        /// <returns>
        ///     <see cref="LocalState.New" /> is returned if Primary is null and Workspace is known.<br />
        ///     <see cref="LocalState.NotApplicable" /> is returned if Primary and Workspace are both null.<br />
        ///     <see cref="LocalState.NonNewFolder" /> is returned if Primary is a folder.<br />
        ///     <see cref="LocalState.NotCached" /> is returned if Primary is known and Workspace is null.<br />
        ///     <see cref="LocalState.Conflict" /> when the file has been modified and the workspace is an older version.<br />
        ///     <see cref="LocalState.Cached" />Primary and Workspace are both known, and are the same version.<br />
        ///     <see cref="LocalState.Stale" /> Primary and Workspace are both known, and the Primary version is newer than the
        ///     Workspace version.<br />
        ///     <see cref="LocalState.Modified" />Primary and Workspace are both known, and the Primary has changed the file, but
        ///     not the metadata. The metadata is the same version.<br />
        ///     <see cref="LocalState.Error" />An error occurred.
        /// </returns>
        public virtual LocalState GetLocalState(
            ExecutionContext executionContext,
            IDriveDataSource primaryProvider, Item primaryItem,
            IDriveDataSource workspaceProvider, Item workspaceItem)
        {
            if (workspaceProvider == null)
                throw new ArgumentNullException(nameof(workspaceProvider));
            if (primaryProvider == null)
                throw new ArgumentNullException(nameof(primaryProvider));
            if (executionContext == null)
                throw new ArgumentNullException(nameof(executionContext));

            try
            {
                var isPrimaryNull = IsEmptyItem(primaryItem);
                var isWorkspaceNull = IsEmptyItem(workspaceItem);

                if (isPrimaryNull && !isWorkspaceNull)
                    return LocalState.New;

                if (isPrimaryNull && isWorkspaceNull)
                    return LocalState.NotApplicable;

                if (primaryItem.IsFolder)
                    return LocalState.NonNewFolder;

                if (!isPrimaryNull && isWorkspaceNull)
                    return LocalState.NotCached;

                if (!isPrimaryNull && !isWorkspaceNull)
                {
                    // The workspace lookup runs with a copy of the caller's context that has this
                    // one property added, so the caller's context object is left unchanged.
                    var adjustForCFile = new StringProperty("AdjustForCFile", bool.TrueString);
                    var newExecutionContext = new ExecutionContext(executionContext.ParentWindowHandle,
                        executionContext.CommandId, executionContext.WorkflowId, new[] {adjustForCFile});

                    var workspaceItems = workspaceProvider
                        .GetItemsByPaths(newExecutionContext,
                            new[] {new RelativePath(workspaceItem.RelativePath)})?
                        .ToArray();

                    // Anything other than exactly one returned item, including a null result,
                    // counts as a failed lookup; two matches are treated the same as none.
                    var versionInfoRetrievalState = workspaceItems?.Count() == 1;
                    if (versionInfoRetrievalState == false)
                    {
                        // An item that is not addressable cannot be resolved by the workspace, so
                        // it is reported as not cached instead of as an error.
                        if (!workspaceItem.IsAddressable)
                            return LocalState.NotCached;

                        Logger?.Log(LogType.Warning,
                            "Returning local state of Error because the workspace did not return valid identities for the item {ItemName}",
                            primaryItem.Name);
                        return LocalState.Error;
                    }

                    var returnedWorkspaceItem = workspaceItems[0];

                    // Keys are matched ordinally and are case-sensitive, so
                    // "OriginalLastModifiedDate" must be sent in exactly this casing; when a name
                    // repeats, the last value wins.
                    var keyValuePairs = KeyValuePairListToDictionary(workspaceItems[0].State);
                    if (!keyValuePairs.TryGetValue("OriginalLastModifiedDate", out var dateModified))
                    {
                        Logger?.Log(LogType.Warning,
                            "Returning local state of Error because the original Last modified date was not sent back from the workspace for item {ItemName}",
                            workspaceItem.Name);
                        return LocalState.Error;
                    }

                    if (!keyValuePairs.TryGetValue("OriginalCreateDate", out var dateCreated))
                    {
                        Logger?.Log(LogType.Warning,
                            "Returning local state of Error because the original create date was not sent back from the workspace for item {ItemName}",
                            workspaceItem.Name);
                        return LocalState.Error;
                    }

                    // The checksum is optional: when it is absent, the checksum adjustment below
                    // leaves the provider's answer unchanged.
                    keyValuePairs.TryGetValue("OriginalChecksum", out var workspaceCheckSumString);

                    if (!keyValuePairs.TryGetValue("FileName", out var workspaceFilename))
                    {
                        Logger?.Log(LogType.Warning,
                            "Returning local state of Error because the file name was not sent back from the workspace for item {ItemName}",
                            workspaceItem.Name);
                        return LocalState.Error;
                    }

                    // Only a value equal to "True", compared without regard to case, marks the
                    // file as missing; an absent key or any other value means the file is present.
                    var missingCFile = keyValuePairs.TryGetValue("MissingCFile", out var missingCFileValue)
                                       && missingCFileValue.Equals(
                                           bool.TrueString,
                                           StringComparison.OrdinalIgnoreCase);

                    // These conversions throw on a malformed date or checksum string, and the
                    // catch block below turns that into Error.
                    var workspaceLastModified = Convert.ToDateTime(dateModified, CultureInfo.InvariantCulture);
                    var workspaceFileCreateTime = Convert.ToDateTime(dateCreated, CultureInfo.InvariantCulture);
                    var workspaceCheckSum =
                        workspaceCheckSumString != null
                            ? (int?) Convert.ToInt32(workspaceCheckSumString, CultureInfo.InvariantCulture)
                            : null;

                    var metaProperties = new List<StringProperty>();
                    if (returnedWorkspaceItem.State != null)
                    {
                        foreach (var keyValuePair in returnedWorkspaceItem.State)
                        {
                            // The prefix matches the one written by UploadCompleted and is
                            // stripped here, so the provider receives the bare property names.
                            const string cFileMetaPropertyPrefix = @"CFileMetaProperty:";
                            if (keyValuePair.Name.StartsWith(cFileMetaPropertyPrefix,
                                StringComparison.OrdinalIgnoreCase))
                                metaProperties.Add(new StringProperty(keyValuePair.Name.Remove(0,
                                    cFileMetaPropertyPrefix.Length), keyValuePair.Value));
                        }
                    }

                    // If the primary file was missing, we cannot compare the folders, so we will have to compare the computer clocks.
                    if (missingCFile)
                        return LocalStateFromTimeStamps(primaryItem.LastModifiedTime,
                            returnedWorkspaceItem.LastModifiedTime);

                    var versionInfo = primaryProvider.GetVersionInformation(executionContext,
                        primaryItem, new FilePath(workspaceFilename), workspaceFileCreateTime, workspaceLastModified,
                        returnedWorkspaceItem.LastModifiedTime, metaProperties.ToArray());

                    // The checksum can only downgrade a Modified result to its unmodified
                    // counterpart; it never changes any other value.
                    versionInfo = AdjustVersionInformationBasedOnChecksum(versionInfo, workspaceCheckSum,
                        workspaceFilename);

                    if (versionInfo == VersionInformation.VersionInformationNotSupported)
                    {
                        return LocalStateFromTimeStamps(primaryItem.LastModifiedTime,
                            returnedWorkspaceItem.LastModifiedTime);
                    }

                    if (versionInfo == VersionInformation.Unknown)
                    {
                        Logger?.Log(LogType.Warning,
                            "Returning a local state of error because the primary provider returned a version of Unknown for item {ItemName}",
                            primaryItem.Name);
                        return LocalState.Error;
                    }

                    if (versionInfo == VersionInformation.ModifiedLatestVersion)
                        return LocalState.Modified;

                    if (versionInfo == VersionInformation.LatestVersion)
                        return LocalState.Cached;

                    if (versionInfo == VersionInformation.ModifiedOlderVersion)
                        return LocalState.Conflict;

                    if (versionInfo == VersionInformation.OlderVersion)
                        return LocalState.Stale;

                    if (versionInfo == VersionInformation.NoMatch)
                        return LocalState.NotCached;
                }

                // Reached only when the provider returns a version value not handled above.
                return LocalState.NotApplicable;
            }
            catch (Exception exception)
            {
                // Any exception, including one from a provider call, becomes Error, so callers
                // always get a state and never an exception once the argument checks pass.
                Logger?.Log(LogType.Error, null, null, exception,
                    "Returning local state of error because of an exception.");
                return LocalState.Error;
            }
        }

        private static bool IsEmptyItem(Item item)
        {
            // An item counts as empty when it is null or its Id is null or empty; a non-null item
            // with an empty Id is treated like null.
            return string.IsNullOrEmpty(item?.Id);
        }

        /// <summary>
        ///     Detect a modified file that is in fact the same version as the original file. In this case, the modified date
        ///     indicates the file was changed, but this actual File was not really changed since the last version. The most
        ///     obvious way for this to occur is to open the file for editing in an application like notepad, make no changes, but
        ///     save the file anyways. Some applications will always save even if the file has not changed.
        ///     Not all storage providers will use CheckSum, because it is possible the will have other means to detect change.
        /// </summary>
        /// <returns>
        ///     The modified version info, or the passed in value if the calculation could not be performed (the original
        ///     check sum <paramref name="originalChecksum" /> is null, etc)
        /// </returns>
        private VersionInformation AdjustVersionInformationBasedOnChecksum(VersionInformation versionInfo,
            int? originalChecksum, string filename)
        {
            // With no stored checksum there is nothing to compare, so the provider's verdict
            // stands.
            if (originalChecksum.HasValue == false)
                return versionInfo;

            // Only if the version info says that the file is modified should we try to detect if it non-relevantly changed
            if (versionInfo != VersionInformation.ModifiedLatestVersion &&
                versionInfo != VersionInformation.ModifiedOlderVersion)
                return versionInfo;

            // The file is read from disk only here, only when a Modified value is present and a
            // stored checksum exists.
            var filenameChecksum = _checkSumCalculator(filename);

            // A null result from the calculator, such as when the file cannot be read, never
            // equals a stored value, so the file stays Modified.
            if (filenameChecksum != originalChecksum)
                return versionInfo;

            if (versionInfo == VersionInformation.ModifiedLatestVersion)
                versionInfo = VersionInformation.LatestVersion;
            else if (versionInfo == VersionInformation.ModifiedOlderVersion)
                versionInfo = VersionInformation.OlderVersion;

            return versionInfo;
        }

        /// <summary>
        ///     Compares two timestamps, and returns the <see cref="LocalState" />.
        /// </summary>
        /// <param name="primaryTimeStamp">Primary timestamp.</param>
        /// <param name="workspaceTimeStamp">Workspace timestamp.</param>
        /// <returns>
        ///     <see cref="LocalState.Stale" /> - which means that there is a newer version in the primary.<br />
        ///     See <see cref="LocalState.Modified" /> - which means that there is a newer version in the workspace.<br />
        ///     See <see cref="LocalState.Cached" /> - means both <paramref name="primaryTimeStamp" /> and
        ///     <paramref name="workspaceTimeStamp" /> are equal.<br />
        /// </returns>
        private static LocalState LocalStateFromTimeStamps(DateTime primaryTimeStamp, DateTime workspaceTimeStamp)
        {
            // Compares ticks only and ignores DateTime.Kind, so a local time and a UTC time for
            // the same instant can compare as unequal.
            var result = primaryTimeStamp.CompareTo(workspaceTimeStamp);
            if (result > 0)
                return LocalState.Stale;

            if (result < 0)
                return LocalState.Modified;

            return LocalState.Cached;
        }

        private static Dictionary<string, string> KeyValuePairListToDictionary(
            IEnumerable<StringProperty> keyValuePairs)
        {
            // Ordinal and case-sensitive, so the key lookups in GetLocalState depend on exact
            // casing.
            var returnValue = new Dictionary<string, string>(StringComparer.Ordinal);

            if (keyValuePairs != null)
                foreach (var stringProperty in keyValuePairs)
                    returnValue[stringProperty.Name] = stringProperty.Value;

            return returnValue;
        }
    }
}
