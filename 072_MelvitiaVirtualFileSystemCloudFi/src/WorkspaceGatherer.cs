/*
 * Reads Windows Cloud Files placeholder state for a single file, a single folder or a whole
 * workspace tree, and wraps each result in a GatheredFile or GatheredFolder. It also changes
 * placeholders: setting their identity, marking them in sync, excluding, deleting and reverting
 * them. Gathering runs FindFirstFileEx to get WIN32_FIND_DATA, then
 * CfGetPlaceholderStateFromFindData, then ExtractPlaceholderStateInfo, then a Create* helper that
 * decides whether the placeholder identity is read now or left null. Entities created without
 * identity call back into the gatherer through GetPlaceholderInfoForPath or
 * GetPlaceholderIdentityForPath the first time a caller asks for id, metadata, modification or
 * exclusion, and they cache what they read. Most mutating methods catch not-found and expected
 * exceptions, log a warning and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using CloudFileApi;
using CloudFileApi.ExtensionMethods;
using Vanara.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.Kernel32;
using ExpectedException = Melvitia.Common.Contracts.Interfaces.ExpectedException;

namespace Melvitia.VirtualFileSystem.CloudFileApi;

/// <summary>
/// Cloud File API implementation of the <see cref="IWorkspaceGatherer"/> abstraction.
/// </summary>
internal class WorkspaceGatherer : IWorkspaceGatherer
{
    /// <summary>
    /// Opens individual placeholders for reads and writes and reverts batches of them; each
    /// IPlaceholder opened in this class is disposed by a using declaration before the method
    /// returns.
    /// </summary>
    private readonly IPlaceholderFactory _placeholderFactory;
    private readonly IPlaceholderIdentityFactory _placeholderIdentityFactory;
    /// <summary>
    /// Decides exclusion through AvoidSync, which returns a nullable answer; every caller here
    /// treats null the same as not excluded.
    /// </summary>
    private readonly ICfapiSyncFilter _syncFilter;
    /// <summary>
    /// Used for the directory enumeration in TryGatherFile, TryGatherFolder and the recursive scan,
    /// while placeholder state decoding calls CfGetPlaceholderStateFromFindData directly.
    /// </summary>
    private readonly IKernel32 _kernel32;

    /// <summary>
    /// Used only by ExcludePlaceholderAsync to reset the lock and compliance properties after a
    /// successful exclusion.
    /// </summary>
    private readonly IWriteOnlyCustomPropertyManager _propertyManager;
    /// <summary>
    /// Used only to build the per-folder search pattern in ScanAndGatherEntities.
    /// </summary>
    private readonly IFileSystem _fileSystem;

    /// <summary>
    /// Multi-bit mask, and CheckForRequestedHydration needs every bit of it set, not just one. It
    /// contains the bit of _placeholderAttributeOffline, so hydration needs that bit set while
    /// dehydration needs it clear. A file therefore can never be flagged for both a requested
    /// download and a requested dehydration.
    /// </summary>
    private const uint _needsHydrationFlag = 0x00480000;
    private const uint _placeholderAttributeUnpinned = 0x00100000;
    private const uint _placeholderAttributeOffline = 0x00400000;

    /// <summary>
    /// Context logger created once in the constructor; the nested entity classes also log through
    /// it when their lazy reads fail.
    /// </summary>
    public ILogger Logger { get; }

    /// <summary>
    /// Validates kernel32, propertyManager, fileSystem and logger with IsNotNull, stores every
    /// dependency, and replaces the given logger with a context logger named after the class.
    /// </summary>
    public WorkspaceGatherer(
        IPlaceholderFactory placeholderFactory,
        IPlaceholderIdentityFactory placeholderIdentityFactory,
        ICfapiSyncFilter syncFilter,
        IKernel32 kernel32,
        IWriteOnlyCustomPropertyManager propertyManager,
        IFileSystem fileSystem,
        ILogger logger
    )
    {
        kernel32.IsNotNull(nameof(kernel32));
        propertyManager.IsNotNull(nameof(propertyManager));
        fileSystem.IsNotNull(nameof(fileSystem));
        logger.IsNotNull(nameof(logger));

        _placeholderFactory = placeholderFactory;
        _placeholderIdentityFactory = placeholderIdentityFactory;
        _syncFilter = syncFilter;
        _kernel32 = kernel32;
        _propertyManager = propertyManager;
        _fileSystem = fileSystem;
        Logger = logger.CreateContextLogger([nameof(WorkspaceGatherer)], null);
    }

    /// <summary>
    /// Compares the masked attributes with the whole mask. The mask holds the bits 0x00400000 and
    /// 0x00080000, so attributes carrying only 0x00400000 give 0x00400000 != 0x00480000 and return
    /// false.
    /// </summary>
    private static bool CheckForRequestedHydration(WIN32_FIND_DATA findData)
    {
        var dataFlags = (FileAttributes)_needsHydrationFlag;
        return (findData.dwFileAttributes & dataFlags) == dataFlags;
    }

    /// <summary>
    /// True when the unpinned bit is set and the offline bit is clear: attributes 0x00100000 give
    /// true, but 0x00500000 give false because the offline bit is also present.
    /// </summary>
    private static bool CheckForRequestedDehydration(WIN32_FIND_DATA findData)
    {
        uint dataFlags = (uint)findData.dwFileAttributes;
        return (dataFlags & _placeholderAttributeUnpinned) != 0 && (dataFlags & _placeholderAttributeOffline) == 0;
    }

    /// <summary>
    /// Condensed placeholder state shared by the file and folder factories, so the flag tests and
    /// time conversions happen in one place.
    /// </summary>
    private readonly record struct PlaceholderStateInfo(
        bool IsInSync,
        bool HasNoStates,
        bool IsHydrated,
        DateTime CreateTime,
        DateTime LastWriteTime);

    /// <summary>
    /// IsHydrated means neither partial flag is set, so a plain file whose state is NO_STATES also
    /// counts as hydrated. For example, IN_SYNC plus PARTIAL yields IsInSync true and IsHydrated
    /// false. Both timestamps come from the find data and are taken as UTC.
    /// </summary>
    private static PlaceholderStateInfo ExtractPlaceholderStateInfo(
        WIN32_FIND_DATA findData,
        CF_PLACEHOLDER_STATE placeholderState)
    {
        bool isInSync = placeholderState.IsFlagSet(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_IN_SYNC);
        // This is an equality test, not a flag test: any state bit at all makes it false.
        bool hasNoStates = placeholderState == CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_NO_STATES;
        bool isHydrated = !placeholderState.IsFlagSet(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PARTIAL) &&
                          !placeholderState.IsFlagSet(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PARTIALLY_ON_DISK);
        DateTime createTime = findData.ftCreationTime.ToDateTime(DateTimeKind.Utc);
        DateTime lastWriteTime = findData.ftLastWriteTime.ToDateTime(DateTimeKind.Utc);

        return new PlaceholderStateInfo(isInSync, hasNoStates, isHydrated, createTime, lastWriteTime);
    }

    /// <summary>
    /// Three outcomes in priority order. An in-sync folder and a folder with no placeholder state
    /// are returned without identity, to be filled lazily. Every other folder has its identity read
    /// right away, so a failing read throws CloudFileApiException out of this method.
    /// </summary>
    private GatheredFolder CreateGatheredFolder(string folderName, string fullPath, PlaceholderStateInfo stateInfo)
    {
        if (stateInfo.IsInSync)
        {
            return new GatheredFolder(
                folderName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                false,
                stateInfo.IsHydrated,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime);
        }

        // Reached only when the folder is not in sync, so IsInSync is false here, and the literal
        // true for hasNoStates matches the condition just tested.
        if (stateInfo.HasNoStates)
        {
            return new GatheredFolder(
                folderName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                true,
                stateInfo.IsHydrated,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime);
        }

        // This eager read is what can throw during a scan; ScanAndGatherEntities catches it and
        // skips the folder together with its whole subtree.
        FileSystemId placeholderIdentity = GetPlaceholderIdentityForPath(fullPath);

        return new GatheredFolder(
            folderName,
            fullPath,
            placeholderIdentity.UniqueId.Value,
            placeholderIdentity.MetaData,
            null,
            stateInfo.IsInSync,
            stateInfo.HasNoStates,
            stateInfo.IsHydrated,
            stateInfo.CreateTime,
            stateInfo.LastWriteTime);
    }

    /// <summary>
    /// Same three-way split as CreateGatheredFolder, with extra steps for files. For files with no
    /// placeholder state the sync filter is consulted, and an excluded file has both requests
    /// forced to false. Other files that are not in sync read placeholder info at once, so failures
    /// throw to the caller.
    /// </summary>
    private GatheredFile CreateGatheredFile(
        string fileName,
        string fullPath,
        PlaceholderStateInfo stateInfo,
        long fileSize,
        bool requestedDownload,
        bool requestedDehydration)
    {
        if (stateInfo.IsInSync)
        {
            return new GatheredFile(
                fileName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                false,
                stateInfo.IsHydrated,
                fileSize,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime)
            {
                RequestedDownload = requestedDownload,
                RequestedDehydration = requestedDehydration
            };
        }

        if (stateInfo.HasNoStates)
        {
            // A null answer from the filter counts as not excluded.
            bool isExcluded = _syncFilter.AvoidSync(new FilePath(fullPath)) ?? false;

            return new GatheredFile(
                fileName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                true,
                stateInfo.IsHydrated,
                fileSize,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime)
            {
                IsExcluded = isExcluded,
                RequestedDownload = !isExcluded && requestedDownload,
                RequestedDehydration = !isExcluded && requestedDehydration
            };
        }


        (FileSystemId placeholderIdentity, bool modified, bool pinnedAndExcluded) =
            GetPlaceholderInfoForPath(new FilePath(fullPath));
        return new GatheredFile(
            fileName,
            fullPath,
            placeholderIdentity.UniqueId.Value,
            placeholderIdentity.MetaData,
            modified,
            stateInfo.IsInSync,
            stateInfo.HasNoStates,
            stateInfo.IsHydrated,
            fileSize,
            stateInfo.CreateTime,
            stateInfo.LastWriteTime)
        {
            PlaceholderExcluded = pinnedAndExcluded,
            RequestedDownload = requestedDownload,
            RequestedDehydration = requestedDehydration
        };
    }

    /// <summary>
    /// Like <see cref="CreateGatheredFile" />, but skips the per-file placeholder reads. <see cref="GatheredFile.Version" />
    /// is set to the negated last write time ticks.
    /// </summary>
    private GatheredFile CreateGatheredFileForScan(
        string fileName,
        string fullPath,
        PlaceholderStateInfo stateInfo,
        long fileSize,
        bool requestedDownload,
        bool requestedDehydration,
        long lastWriteTimeTicks)
    {
        // In-sync files skip the sync filter, so IsExcluded stays null and GetIsExcluded asks the
        // filter on first use.
        if (stateInfo.IsInSync)
        {
            return new GatheredFile(
                fileName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                false,
                stateInfo.IsHydrated,
                fileSize,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime)
            {
                RequestedDownload = requestedDownload,
                RequestedDehydration = requestedDehydration
            };
        }

        // Unlike CreateGatheredFile, every file that is not in sync is checked here, with or
        // without placeholder state, and none of them has its identity read.
        bool isExcluded = _syncFilter.AvoidSync(new FilePath(fullPath)) ?? false;
        if (isExcluded)
        {
            return new GatheredFile(
                fileName,
                fullPath,
                null,
                null,
                null,
                stateInfo.IsInSync,
                stateInfo.HasNoStates,
                stateInfo.IsHydrated,
                fileSize,
                stateInfo.CreateTime,
                stateInfo.LastWriteTime)
            {
                IsExcluded = true,
                RequestedDownload = false,
                RequestedDehydration = false
            };
        }

        // Only this branch sets Version. FILETIME ticks count 100-nanosecond intervals, so a raw
        // value of 1,000,000 becomes Version -1,000,000; Math.Abs first keeps the stored value
        // from ever being positive.
        return new GatheredFile(
            fileName,
            fullPath,
            null,
            null,
            null,
            stateInfo.IsInSync,
            stateInfo.HasNoStates,
            stateInfo.IsHydrated,
            fileSize,
            stateInfo.CreateTime,
            stateInfo.LastWriteTime)
        {
            Version = -Math.Abs(lastWriteTimeTicks),
            IsExcluded = false,
            RequestedDownload = requestedDownload,
            RequestedDehydration = requestedDehydration
        };
    }

    /// <summary>
    /// Reads the identity blob of an existing placeholder and deserializes it into a FileSystemId.
    /// A failed read or a missing identity both end in CloudFileApiException of type Unknown, while
    /// anything OpenPlaceholder throws passes through unchanged.
    /// </summary>
    public FileSystemId GetPlaceholderIdentityForPath(string fullPath)
    {
        using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(fullPath);
        // The null-conditional covers both a null identity object and an identity without a
        // PlaceholderIdentity blob.
        if (!placeholder.TryGetFileIdentity(out FileIdentity fileIdentity) || fileIdentity?.PlaceholderIdentity == null)
        {
            throw new CloudFileApiException(
                $"Failed to identify {fullPath}",
                CloudFileApiExceptionType.Unknown);
        }

        return FileSystemId.Deserialize(fileIdentity.PlaceholderIdentity.ToByteArray());
    }

    /// <summary>
    /// File variant that reads the fuller placeholder info in one open. Any nonzero
    /// ModifiedDataSize, for example 4096, reports modified true, and only the EXCLUDED pin state
    /// reports pinnedAndExcluded true.
    /// </summary>
    public (FileSystemId placeholderIdentity, bool modified, bool pinnedAndExcluded) GetPlaceholderInfoForPath(
        FilePath filePath)
    {
        using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(filePath);
        if (!placeholder.TryGetPlaceholderInfo(out PlaceholderInfo placeholderInfo) ||
            placeholderInfo.PlaceholderIdentity == null)
        {
            throw new CloudFileApiException($"Failed to identify {filePath}",
                CloudFileApiExceptionType.Unknown);
        }

        return (FileSystemId.Deserialize(placeholderInfo.PlaceholderIdentity.ToByteArray()),
            placeholderInfo.ModifiedDataSize != 0,
            placeholderInfo.PinState == PinState.PIN_STATE_EXCLUDED);
    }

    /// <summary>
    /// An existing placeholder only gets its identity replaced, while an ordinary file is converted
    /// with the same identity. Returns false instead of throwing when
    /// HandleOpenPlaceholderExceptions logs an expected or Cloud Files failure.
    /// </summary>
    public bool CreateOrReplacePlaceholder(string fullPath, FileSystemId id)
    {
        return HandleOpenPlaceholderExceptions(() =>
        {
            // The identity is built before the placeholder is opened, and still inside the action,
            // so a failure while building it also reaches the shared exception handler.
            IPlaceholderIdentity identity = _placeholderIdentityFactory.CreatePlaceholderIdentity(id.Serialize());
            using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(fullPath);
            if (placeholder.GetPlaceholderAttributes().IsFlagSet(PlaceholderAttributes.FILE_ATTRIBUTE_PLACEHOLDER))
            {
                placeholder.SetIdentity(identity);
            }
            else
            {
                placeholder.ConvertToPlaceholder(identity, false, false);
            }
        }, fullPath, "creating or replacing a placeholder");
    }

    /// <summary>
    /// Runs the action and returns true only if it completes. ExpectedException and
    /// CloudFileApiException are logged as warnings and turned into false, while any other
    /// exception propagates. Here the not-found case is recognised by the type of InnerException,
    /// whereas the other handlers in this class test the exception's Type property.
    /// </summary>
    private bool HandleOpenPlaceholderExceptions(Action a, string fullPath, string operationMessage)
    {
        try
        {
            a.Invoke();

            return true;
        }
        catch (ExpectedException e)
        {
            // The doubled braces leave a literal {message} placeholder in the interpolated string
            // for the structured logger to fill.
            string message = $"Expected exception occurred while {operationMessage}: {{message}}";
            Logger.Log(LogType.Warning, null, null, e, message, new object[] { e.Message });
        }
        catch (CloudFileApiException cfapiException)
        {
            string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
            if (cfapiException.InnerException is FileNotFoundException or DirectoryNotFoundException)
            {
                string message =
                    $"Path not found when {operationMessage} for path '{{path}}' - Inner exception message: {{message}}";
                Logger.Log(LogType.Warning, message, new object[] { fullPath, innerExceptionMessage });
            }
            else
            {
                string message =
                    $"Error {operationMessage} for path '{{path}}' - Inner exception message: {{message}}";
                Logger.Log(LogType.Warning, message, new object[] { fullPath, innerExceptionMessage });
            }
        }

        return false;
    }

    /// <summary>
    /// Returns void: the revert task is passed to AwaitTaskToPropagateExceptions rather than
    /// awaited here.
    /// </summary>
    public void UntrackFilePlaceholdersFireAndForget(IEnumerable<FilePath> filePaths)
    {
        UntrackFilePlaceholdersAsync(filePaths).AwaitTaskToPropagateExceptions();
    }

    /// <summary>
    /// Reverts all paths in one factory call. Not-found and expected failures are logged and
    /// swallowed, so only other exceptions reach the task.
    /// </summary>
    private async Task UntrackFilePlaceholdersAsync(IEnumerable<FilePath> filePaths)
    {
        try
        {
            // CancellationToken.None means nothing here can cancel the revert once it has started.
            await _placeholderFactory.RevertPlaceholdersAsync(filePaths, CancellationToken.None).ConfigureAwait(false);
        }
        catch (CloudFileApiException cfapiException)
            when (cfapiException.Type
                  is CloudFileApiExceptionType.FileNotFound
                  or CloudFileApiExceptionType.DirectoryNotFound)
        {
            string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
            const string message =
                "Path not found when reverting placeholder - Inner exception message: {message}";
            Logger.Log(LogType.Warning, message, new object[] { innerExceptionMessage });
        }
        catch (ExpectedException ee)
        {
            string message = "Expected exception occurred while reverting a placeholder: {message}";
            Logger.Log(LogType.Warning, null, null, ee, message, new object[] { ee.Message });
        }
    }

    /// <summary>
    /// Handles files only: a directory placeholder makes this throw InvalidOperationException,
    /// which no catch here handles, so it reaches the caller. Otherwise the result is TryDelete's
    /// answer, and a missing path or an expected failure gives false.
    /// </summary>
    public bool DeleteFilePlaceholder(FilePath filePath)
    {
        try
        {
            using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(filePath);
            if (placeholder.GetPlaceholderAttributes().IsFlagSet(PlaceholderAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                throw new InvalidOperationException(
                    "DeleteFilePlaceholder should not be called for deleting a folder.");
            }

            return placeholder.TryDelete();
        }
        catch (CloudFileApiException cfapiException)
            when (cfapiException.Type
                  is CloudFileApiExceptionType.FileNotFound
                  or CloudFileApiExceptionType.DirectoryNotFound)
        {
            string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
            const string message =
                "Path not found when deleting placeholder '{path}' - Inner exception message: {message}";
            Logger.Log(LogType.Warning, message, new object[] { filePath, innerExceptionMessage });
        }
        catch (ExpectedException ee)
        {
            string message = "Expected exception occurred while deleting a placeholder: {message}";
            Logger.Log(LogType.Warning, null, null, ee, message, new object[] { ee.Message });
        }

        return false;
    }

    /// <summary>
    /// Two phases in order: the pin state is set to excluded first, and the lock and compliance
    /// properties are reset only if that succeeded. A failure in the first phase is logged and ends
    /// the method quietly, while exceptions from the property writes propagate to the awaiting
    /// caller.
    /// </summary>
    public async Task ExcludePlaceholderAsync(FilePath filePath)
    {
        bool handleSucceeded = HandleOpenPlaceholderExceptions(() =>
        {
            using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(filePath);
            placeholder.SetPinStateToExcluded();
        }, filePath, "excluding a placeholder");
        if (!handleSucceeded)
        {
            return;
        }
        
        await _propertyManager.SetLockStatusPropertyAsync(filePath,
            FileLockInformation.UnlockedLockInformation).ConfigureAwait(false);
        await _propertyManager
            .SetComplianceStatusPropertyAsync(filePath, FileComplianceInformation.NoCompliance())
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Returns true once SetInSync(true) completes. A missing path logs one warning, any other
    /// CloudFileApiException logs another that includes its Type, and both give false. Exceptions
    /// of other types propagate.
    /// </summary>
    public bool MarkPlaceholderInSync(string fullPath)
    {
        try
        {
            using IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(fullPath);
            placeholder.SetInSync(true);

            return true;
        }
        catch (CloudFileApiException cfapiException)
            when (cfapiException.Type
                  is CloudFileApiExceptionType.FileNotFound
                  or CloudFileApiExceptionType.DirectoryNotFound)
        {
            string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
            const string logMessage =
                "Path not found when marking placeholder in sync '{path}' - Inner exception message: {message}";
            Logger.Log(LogType.Warning, logMessage, new object[] { fullPath, innerExceptionMessage });
        }
        catch (CloudFileApiException cfapiException)
        {
            string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
            const string logMessage =
                "Error marking placeholder in sync '{path}' ({type}) - Inner exception message: {message}";
            Logger.Log(LogType.Warning, logMessage,
                new object[] { fullPath, cfapiException.Type, innerExceptionMessage });
        }

        return false;
    }

    /// <summary>
    /// Wrapper used by GatheredFile.GetIsExcluded; a null from the filter reads as false.
    /// </summary>
    public bool GetIsExcluded(FilePath filePath)
    {
        return _syncFilter.AvoidSync(filePath) ?? false;
    }

    /// <summary>
    /// Gathers placeholder info (<see cref="GatheredFile"/>) for a single file.
    /// </summary>
    public IWorkspaceGatheredFile? TryGatherFile(FilePath filePath)
    {
        // Any exception inside is logged and turns into null, including a CloudFileApiException
        // from the eager placeholder read in CreateGatheredFile. So null covers both a missing
        // path and a failed read.
        try
        {
            // GetDirectoryName returns null for a root path; the empty string then makes
            // Path.Combine yield just the name.
            string directory = Path.GetDirectoryName(filePath.Value) ?? string.Empty;
            string fileName = Path.GetFileName(filePath.Value);
            string decoratedPath = Path.Combine(directory, fileName).GetExtendedPath();

            WIN32_FIND_DATA findData = default;
            // With FindExSearchNameMatch and a path without wildcards, the first match is the
            // entry itself, and FindExInfoBasic leaves the short name unfilled. The using
            // declaration releases the handle on every exit.
            using var searchHandle = _kernel32.FindFirstFileEx(decoratedPath, FINDEX_INFO_LEVELS.FindExInfoBasic,
                out findData, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero);

            if (searchHandle.IsNull || searchHandle.IsInvalid)
            {
                Logger.Log(LogType.Debug, "File not found: {filePath}", new object[] { filePath });
                return null;
            }

            // A folder at this path is reported as not found rather than gathered as a file.
            if (findData.dwFileAttributes.HasFlag(FileAttributes.Directory))
            {
                Logger.Log(LogType.Debug, "Path is a directory, not a file: {filePath}", new object[] { filePath });
                return null;
            }

            // The state is decoded from the find data already in hand, so no placeholder handle is
            // opened unless CreateGatheredFile needs the full placeholder info.
            CF_PLACEHOLDER_STATE placeholderState = CfGetPlaceholderStateFromFindData(ref findData);
            PlaceholderStateInfo stateInfo = ExtractPlaceholderStateInfo(findData, placeholderState);
            long fileSize = (long)findData.FileSize;
            bool requestedDownload = CheckForRequestedHydration(findData);
            bool requestedDehydration = CheckForRequestedDehydration(findData);
            var file = CreateGatheredFile(fileName, filePath.Value, stateInfo, fileSize, requestedDownload,
                requestedDehydration);

            return file;
        }
        catch (Exception e)
        {
            Logger.Log(LogType.Warning, null, null, e, "Failed to gather file {filePath}", new object[] { filePath });
            return null;
        }
    }

    /// <summary>
    /// Gathers placeholder info (<see cref="GatheredFolder"/>) for a single folder.
    /// </summary>
    public IWorkspaceGatheredFolder? TryGatherFolder(FolderPath folderPath)
    {
        // Mirror of TryGatherFile for folders: any failure, including the eager identity read in
        // CreateGatheredFolder, is logged and returns null.
        try
        {
            string directory = Path.GetDirectoryName(folderPath.Value) ?? string.Empty;
            string folderName = Path.GetFileName(folderPath.Value);
            string decoratedPath = Path.Combine(directory, folderName).GetExtendedPath();

            WIN32_FIND_DATA findData = default;
            using var searchHandle = _kernel32.FindFirstFileEx(decoratedPath, FINDEX_INFO_LEVELS.FindExInfoBasic,
                out findData, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero);

            if (searchHandle.IsNull || searchHandle.IsInvalid)
            {
                Logger.Log(LogType.Debug, "Folder not found: {folderPath}", new object[] { folderPath });
                return null;
            }

            // A file at this path returns null, the reverse of the directory test in
            // TryGatherFile.
            if (!findData.dwFileAttributes.HasFlag(FileAttributes.Directory))
            {
                Logger.Log(LogType.Debug, "Path is a file, not a folder: {folderPath}", new object[] { folderPath });
                return null;
            }

            CF_PLACEHOLDER_STATE placeholderState = CfGetPlaceholderStateFromFindData(ref findData);
            PlaceholderStateInfo stateInfo = ExtractPlaceholderStateInfo(findData, placeholderState);
            var folder = CreateGatheredFolder(folderName, folderPath.Value, stateInfo);

            return folder;
        }
        catch (Exception e)
        {
            Logger.Log(LogType.Warning, null, null, e, "Failed to gather folder {folderPath}",
                new object[] { folderPath });
            return null;
        }
    }

    /// <summary>
    /// Recursively scans the physical files and folders under <paramref name="rootPath"/>, building a gathered entity
    /// for each file system entity (folder or file) encountered.
    /// </summary>
    /// <param name="rootPath">The root folder which contains the current workspace.</param>
    /// <param name="cancellationToken">The cancellation token to monitor for cancellation requests during the scan.</param>
    /// <returns>A collection of <see cref="IWorkspaceGatheredEntity"/> implementations that represent all files and
    /// folders that were found under the root folder path provided.</returns>
    public ICollection<IWorkspaceGatheredEntity> ScanAndGatherEntities(FolderPath rootPath,
        CancellationToken? cancellationToken)
    {
        // Receives only the top-level entries. Deeper entries end up in the Children of their
        // GatheredFolder, so the result is a tree.
        var folderChildren = new List<IWorkspaceGatheredEntity>();
        // The local function captures both counters. The folder counter is incremented before the
        // folder's identity is read, so folders skipped after a failed read still count.
        long folderCount = 0;
        long fileCount = 0;

        using (IPerformanceLog scanLog =
               Logger.CreatePerformanceLog(LogType.Debug, null, null, "Gathering entities from {rootPath}",
                   new object[] { rootPath }))
        {
            // Cancellation throws OperationCanceledException out of the recursion. The using block
            // still disposes the performance log, but the custom properties are then never added.
            GatherEntitiesInFolder(rootPath, folderChildren);
            scanLog.AddCustomProperties([
                new KeyValuePair<string, string>("Files", fileCount.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("Folders", folderCount.ToString(CultureInfo.InvariantCulture))
            ]);

            return folderChildren;
        }

        // Depth-first: each folder is added to its parent's collection before its own contents are
        // scanned. The parameter shadows the outer list, so each level adds into the collection it
        // was handed.
        void GatherEntitiesInFolder(FolderPath scanPath, ICollection<IWorkspaceGatheredEntity> folderChildren)
        {
            cancellationToken?.ThrowIfCancellationRequested();

            // The trailing * makes FindFirstFileEx enumerate every entry of scanPath, which can
            // include the . and .. entries skipped below.
            string searchPattern = _fileSystem.PathCombine(scanPath, "*");
            searchPattern = searchPattern.GetExtendedPath();

            WIN32_FIND_DATA findData = default;
            using var searchHandle = _kernel32.FindFirstFileEx(searchPattern, FINDEX_INFO_LEVELS.FindExInfoBasic,
                out findData, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero);
            // Only the two not-found codes end this folder's scan quietly after the warning; any
            // other failure throws InvalidOperationException and aborts the whole scan.
            if (searchHandle.IsNull || searchHandle.IsInvalid)
            {
                // Windows error codes: ERROR_FILE_NOT_FOUND = 2, ERROR_PATH_NOT_FOUND = 3
                // Both of which indicate the folder was deleted between listing its parent and scanning it.
                var last = Win32Error.GetLastError();
                Logger.Log(LogType.Warning, null, null, null,
                    "WorkspaceGatherer reported error {error} processing {path}",
                    new object[] { last.ToString(), searchPattern });
                if (last == 2u || last == 3u)
                {
                    return;
                }

                throw new InvalidOperationException(
                    $"FindFirstFileEx failed for path {scanPath} (IsNull={searchHandle.IsNull}, IsInvalid={searchHandle.IsInvalid})");
            }

            do
            {
                // Checked for each entry as well as for each folder, so a large directory can be
                // cancelled midway.
                cancellationToken?.ThrowIfCancellationRequested();
                // Skipping these two names keeps the scan from recursing into the folder itself or
                // into its parent.
                if (findData.cFileName != "." && findData.cFileName != "..")
                {
                    CF_PLACEHOLDER_STATE placeholderState = CfGetPlaceholderStateFromFindData(ref findData);
                    string fullPath = Path.Combine(scanPath, findData.cFileName);
                    PlaceholderStateInfo stateInfo = ExtractPlaceholderStateInfo(findData, placeholderState);
                    // Folders read their identity eagerly unless they are in sync or stateless, so
                    // only this branch needs failure handling. Files go through
                    // CreateGatheredFileForScan, which reads no placeholder.
                    if (findData.dwFileAttributes.HasFlag(FileAttributes.Directory))
                    {
                        folderCount++;
                        GatheredFolder gatheredFolder;
                        try
                        {
                            gatheredFolder = CreateGatheredFolder(findData.cFileName, fullPath,
                                stateInfo);
                        }
                        catch (CloudFileApiException cfapiException) when (cfapiException.Type
                                                                               is CloudFileApiExceptionType
                                                                               .FileNotFound
                                                                               or CloudFileApiExceptionType
                                                                               .DirectoryNotFound)
                        {
                            Logger.Log(LogType.Warning,
                                "Folder not found when getting placeholder identity, skipping: '{path}'",
                                new object[] { fullPath });
                            // continue in a do-while jumps to the loop condition, so FindNextFile
                            // still advances; the folder is neither added nor scanned.
                            continue;
                        }
                        catch (CloudFileApiException cfapiException)
                        {
                            Logger.Log(LogType.Warning, null, null, cfapiException,
                                "Failed to get placeholder identity for folder, skipping: '{path}'",
                                new object[] { fullPath });
                            continue;
                        }

                        folderChildren.Add(gatheredFolder);
                        // Recursion depth follows folder depth, and the child entities go into the
                        // new folder's Children list.
                        GatherEntitiesInFolder(new FolderPath(fullPath), gatheredFolder.Children);
                    }
                    else
                    {
                        {
                            fileCount++;
                            var fileSize = (long)findData.FileSize;
                            bool requestedDownload = CheckForRequestedHydration(findData);
                            bool requestedDehydration = CheckForRequestedDehydration(findData);
                            // The raw FILETIME value is passed on so CreateGatheredFileForScan can
                            // derive Version from it.
                            long lastWriteTimeTicks = findData.ftLastWriteTime.ToInt64();

                            GatheredFile gatheredFile = CreateGatheredFileForScan(findData.cFileName,
                                fullPath, stateInfo, fileSize, requestedDownload, requestedDehydration,
                                lastWriteTimeTicks);
                            folderChildren.Add(gatheredFile);
                        }
                    }
                }
            } while (_kernel32.FindNextFile(searchHandle, out findData));
        }
    }

    /// <summary>
    /// Base for the gathered entities. Values from the enumeration are fixed, while id, metadata
    /// and exclusion have internal setters so the lazy fill can set them on first request.
    /// </summary>
    private abstract class GatheredEntity : IWorkspaceGatheredEntity
    {
        protected GatheredEntity(string name, string? cloudUniqueId, string? cloudMetaData,
            bool? placeholderExcluded, bool isInSync, bool hasNoStates, bool isHydrated, DateTime createTime,
            DateTime lastWriteTime)
        {
            name.IsNotNull(nameof(name));
            Name = new FileSystemName(name);
            CloudUniqueId = cloudUniqueId;
            CloudMetaData = cloudMetaData;
            PlaceholderExcluded = placeholderExcluded;
            IsInSync = isInSync;
            HasNoStates = hasNoStates;
            IsHydrated = isHydrated;
            CreateTime = createTime;
            LastWriteTime = lastWriteTime;
        }

        public FileSystemName Name { get; }
        public string? CloudUniqueId { get; internal set; }
        public string? CloudMetaData { get; internal set; }

        public bool? PlaceholderExcluded { get; internal set; }
        public bool HasNoStates { get; }
        public bool IsInSync { get; }
        public bool IsHydrated { get; }
        public DateTime CreateTime { get; }
        public DateTime LastWriteTime { get; }

        public abstract FileSystemPath FileSystemPath { get; }
        /// <summary>
        /// After an override returns, CloudUniqueId and CloudMetaData are non-null; otherwise it
        /// throws WorkspaceScanInvalidatedException.
        /// </summary>
        [MemberNotNull(nameof(CloudUniqueId), nameof(CloudMetaData))]
        protected abstract void FillFileSystemInfo(IWorkspaceGatherer workspaceGatherer);

        /// <summary>
        /// Fills lazily only while PlaceholderExcluded is null. GatheredFolder's fill does not set
        /// it, so a folder created with null returns null after a placeholder read, and the read
        /// repeats on every call.
        /// </summary>
        public bool? TryGetPlaceholderExcluded(IWorkspaceGatherer workspaceGatherer)
        {
            if (PlaceholderExcluded == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return PlaceholderExcluded;
        }
    }

    /// <summary>
    /// File entity. In-sync, stateless and scanned files start without identity, and one
    /// placeholder read on first request fills id, metadata, modification and exclusion.
    /// </summary>
    private sealed class GatheredFile : GatheredEntity, IWorkspaceGatheredFile
    {
        public GatheredFile(string filename, string? fullPath, string? cloudUniqueId, string? cloudMetaData,
            bool? placeholderExcluded, bool isInSync, bool hasNoStates, bool isHydrated, long fileSize,
            DateTime createTime, DateTime lastWriteTime)
            : base(filename, cloudUniqueId, cloudMetaData, placeholderExcluded, isInSync, hasNoStates, isHydrated,
                createTime, lastWriteTime)
        {
            fullPath.IsNotNull(nameof(fullPath));
            FullPath = new FilePath(fullPath);
            FileSize = fileSize;
        }
        public FilePath FullPath { get; }
        public override FileSystemPath FileSystemPath => FullPath;

        /// <summary>
        /// Fills only when no id is cached and relies on the fill's MemberNotNull contract for the
        /// null-forgiving operator.
        /// </summary>
        public SyncObjectId GetCloudUniqueId(IWorkspaceGatherer workspaceGatherer)
        {
            if (CloudUniqueId == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return new SyncObjectId(CloudUniqueId!);
        }

        public string GetCloudMetaData(IWorkspaceGatherer workspaceGatherer)
        {
            if (CloudMetaData == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return CloudMetaData!;
        }

        [MemberNotNull(nameof(IsModified))]
        protected override void FillFileSystemInfo(IWorkspaceGatherer workspaceGatherer)
        {
            try
            {
                (FileSystemId placeholderIdentity, bool modified, bool pinnedAndExcluded) =
                    workspaceGatherer.GetPlaceholderInfoForPath(FullPath);
                SyncObjectId cloudFileId = placeholderIdentity.UniqueId;
                CloudUniqueId = cloudFileId.Value;
                CloudMetaData = placeholderIdentity.MetaData;
                IsModified = modified;
                PlaceholderExcluded = pinnedAndExcluded;
            }
            catch (CloudFileApiException cfapiException)
                when (cfapiException.Type
                      is CloudFileApiExceptionType.FileNotFound
                      or CloudFileApiExceptionType.DirectoryNotFound)
            {
                string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
                const string logMessage =
                    "Path not found when getting placeholder info for file '{path}' - Inner exception message: {message}";
                workspaceGatherer.Logger.Log(LogType.Trace, logMessage,
                    new object[] { FullPath, innerExceptionMessage });
                throw new WorkspaceScanInvalidatedException(
                    $"Path not found when getting placeholder info for file '{FullPath}' — may be a TOCTOU deletion or concurrent move.",
                    cfapiException,
                    FullPath);
            }
            catch (CloudFileApiException cfapiException)
            {
                workspaceGatherer.Logger.Log(LogType.Warning, null, null, cfapiException,
                    "Failed to read placeholder info for file '{path}'", new object[] { FullPath });
                throw new WorkspaceScanInvalidatedException(
                    $"Failed to read placeholder info for file '{FullPath}'.",
                    cfapiException,
                    FullPath);
            }
        }

        /// <summary>
        /// Null means not yet known. The filter-checking factory paths set it at creation;
        /// otherwise the first GetIsExcluded call fills it.
        /// </summary>
        internal bool? IsExcluded { get; set; }

        /// <summary>
        /// Asks the filter once and caches the answer, so later calls return the cached value even
        /// if the filter's answer changes.
        /// </summary>
        public bool GetIsExcluded(IWorkspaceGatherer workspaceGatherer)
        {
            if (IsExcluded == null)
            {
                bool isExcluded = workspaceGatherer.GetIsExcluded(FullPath);
                IsExcluded = isExcluded;

                return isExcluded;
            }
            else
            {
                return IsExcluded.Value;
            }
        }

        public long FileSize { get; }
        /// <summary>
        /// Set only by CreateGatheredFileForScan, where it is the negated write time; the other
        /// factories leave it null.
        /// </summary>
        public long? Version { get; internal set; }
        public bool RequestedDownload { get; internal set; }
        public bool RequestedDehydration { get; internal set; }

        public bool? IsModified { get; internal set; }
        /// <summary>
        /// Reads placeholder info on the first call while IsModified is still null. The fill sets
        /// IsModified or throws, so the .Value access does not see null afterwards.
        /// </summary>
        public bool GetIsModified(IWorkspaceGatherer workspaceGatherer)
        {
            if (IsModified == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return IsModified!.Value;
        }
    }

    /// <summary>
    /// Folder entity. Children starts empty and is filled by the scan's recursion, so a folder from
    /// TryGatherFolder has no children.
    /// </summary>
    private sealed class GatheredFolder : GatheredEntity, IWorkspaceGatheredFolder
    {
        public GatheredFolder(string foldername, string? fullPath, string? cloudUniqueId, string? cloudMetaData,
            bool? placeholderExcluded, bool isInSync, bool hasNoStates, bool isHydrated, DateTime createTime,
            DateTime lastWriteTime)
            : base(foldername, cloudUniqueId, cloudMetaData, placeholderExcluded, isInSync, hasNoStates, isHydrated,
                createTime, lastWriteTime)
        {
            fullPath.IsNotNull(nameof(fullPath));
            FullPath = new FolderPath(fullPath);
            Children = new List<IWorkspaceGatheredEntity>();
        }
        public FolderPath FullPath { get; }
        public override FileSystemPath FileSystemPath => FullPath;

        public ICollection<IWorkspaceGatheredEntity> Children { get; internal set; }

        public SyncObjectId GetCloudUniqueId(IWorkspaceGatherer workspaceGatherer)
        {
            if (CloudUniqueId == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return new SyncObjectId(CloudUniqueId!);
        }

        public string GetCloudMetaData(IWorkspaceGatherer workspaceGatherer)
        {
            if (CloudMetaData == null)
            {
                FillFileSystemInfo(workspaceGatherer);
            }

            return CloudMetaData!;
        }

        /// <summary>
        /// Reads only the identity, not the full placeholder info, so PlaceholderExcluded is left
        /// unchanged. Failures are mapped to WorkspaceScanInvalidatedException the same way as for
        /// files.
        /// </summary>
        protected override void FillFileSystemInfo(IWorkspaceGatherer workspaceGatherer)
        {
            try
            {
                FileSystemId id = workspaceGatherer.GetPlaceholderIdentityForPath(FullPath);
                SyncObjectId cloudFileId = id.UniqueId;
                CloudUniqueId = cloudFileId.Value;
                CloudMetaData = id.MetaData;
            }
            catch (CloudFileApiException cfapiException)
                when (cfapiException.Type
                      is CloudFileApiExceptionType.FileNotFound
                      or CloudFileApiExceptionType.DirectoryNotFound)
            {
                string innerExceptionMessage = cfapiException.InnerException?.Message ?? "None";
                const string logMessage =
                    "Path not found when getting placeholder identity for folder '{path}' - Inner exception message: {message}";
                workspaceGatherer.Logger.Log(LogType.Trace, logMessage,
                    new object[] { FullPath, innerExceptionMessage });
                throw new WorkspaceScanInvalidatedException(
                    $"Path not found when getting placeholder identity for folder '{FullPath}' — may be a TOCTOU deletion or concurrent move.",
                    cfapiException,
                    FullPath);
            }
            catch (CloudFileApiException cfapiException)
            {
                workspaceGatherer.Logger.Log(LogType.Warning, null, null, cfapiException,
                    "Failed to read placeholder identity for folder '{path}'", new object[] { FullPath });
                throw new WorkspaceScanInvalidatedException(
                    $"Failed to read placeholder identity for folder '{FullPath}'.",
                    cfapiException,
                    FullPath);
            }
        }
    }
}
