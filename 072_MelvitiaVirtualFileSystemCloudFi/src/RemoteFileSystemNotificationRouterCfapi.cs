/*
 * Turns remote change notifications (create, delete, update, revert, move, attribute change and
 * folder removal) into operations on local cloud placeholders. Most handlers report the outcome as
 * an IApplyToDiskResult that carries either success or the caught exception. Created and moved
 * files then get compliance and lock attributes and a read-only decision, and created files are
 * hydrated when their parent is pinned. Moves compare source and destination existence and
 * placeholder identity before touching disk, and fall back to deleting the original when the
 * destination parent is missing or offline. Placeholders updated or reverted stay open until their
 * rehydration task finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Permissions;
using ShortLongNameConflictDetector = CloudFileApi.Utilities.ShortLongNameConflictDetector;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
  /// <summary>
  /// Pinned-file hydration is started without being awaited, so a create handler can return before
  /// the download finishes.
  /// </summary>
  internal class RemoteFileSystemNotificationRouterCfapi : IRemoteFileSystemChangeNotifier
  {
    /// <summary>
    /// Only used to push attribute lists onto local files and folders; nothing in this class reads
    /// attributes back through it.
    /// </summary>
    private readonly IWriteOnlyCustomPropertyManager _propertyManager;
    private readonly IPlaceholderFactory _placeholderFactory;
    private readonly IEngineSubscriptionRegistration _engineSubscriptionRegistrar;
    private readonly IPlaceholderMetadataFactory _placeholderMetadataFactory;
    /// <summary>
    /// Produces a disposable read-only status scope for one path. Each use wraps the write that
    /// needs it in a using block, so the scope ends after the write even when the write throws.
    /// </summary>
    private readonly IReadOnlyFileStatusExecutorFactory _readOnlyFileStatusExecutorFactory;
    private readonly IFileSystem _fileSystem;
    /// <summary>
    /// Queried with a parent folder's unique id; a read-only answer forces SetReadOnly on created
    /// and moved files and decides whether Restore applies when a read-only lock is released.
    /// </summary>
    private readonly IFilePermissionQuery _filePermissionQuery;
    /// <summary>
    /// Given the parent folder id when local state cannot be applied after a move, because of an IO
    /// or access error.
    /// </summary>
    private readonly IPermissionsRecoveryNotifier _permissionsRecoveryNotifier;
    private readonly ILogger _logger;

    /// <summary>
    /// Compared with Win32Exception.NativeErrorCode in MoveItemAsync only to pick a duplicate-file
    /// wording for the log; the move is a failure either way.
    /// </summary>
    private const int ERROR_ALREADY_EXISTS = 183;

    public RemoteFileSystemNotificationRouterCfapi(IWriteOnlyCustomPropertyManager propertyManager,
      IPlaceholderFactory placeholderFactory,
      IEngineSubscriptionRegistration engineSubscriptionRegistrar,
      IPlaceholderMetadataFactory placeholderMetadataFactory,
      IReadOnlyFileStatusExecutorFactory readOnlyFileStatusExecutorFactory,
      IFileSystem fileSystem,
      IFilePermissionQuery filePermissionQuery,
      IPermissionsRecoveryNotifier permissionsRecoveryNotifier,
      ILogger logger)
    {
      // All dependencies are checked before any field is assigned, so a failed check leaves no
      // partly built router.
      Check.IsNotNull(propertyManager, nameof(propertyManager));
      Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
      Check.IsNotNull(engineSubscriptionRegistrar, nameof(engineSubscriptionRegistrar));
      Check.IsNotNull(placeholderMetadataFactory, nameof(placeholderMetadataFactory));
      Check.IsNotNull(readOnlyFileStatusExecutorFactory, nameof(readOnlyFileStatusExecutorFactory));
      Check.IsNotNull(fileSystem, nameof(fileSystem));
      Check.IsNotNull(filePermissionQuery, nameof(filePermissionQuery));
      Check.IsNotNull(permissionsRecoveryNotifier, nameof(permissionsRecoveryNotifier));
      Check.IsNotNull(logger, nameof(logger));
      _propertyManager = propertyManager;
      _placeholderFactory = placeholderFactory;
      _engineSubscriptionRegistrar = engineSubscriptionRegistrar;
      _placeholderMetadataFactory = placeholderMetadataFactory;
      _readOnlyFileStatusExecutorFactory = readOnlyFileStatusExecutorFactory;
      _fileSystem = fileSystem;
      _filePermissionQuery = filePermissionQuery;
      _permissionsRecoveryNotifier = permissionsRecoveryNotifier;
      // Entries from this class carry the "ServerNotificationRouter" context.
      _logger = logger.CreateContextLogger(new[] { "ServerNotificationRouter" }, null);
    }

    /// <summary>
    /// Move variant: compliance is written for any known status and the read-only option is never
    /// null, falling back to DontRestore.
    /// </summary>
    private async Task SetFileLocalStateOnMove(IRemoteFile file, FilePath filePath)
    {
      var attributes = BuildFileAttributesForMove(file);
      var readOnlyOption = ResolveReadOnlyOptionForMove(file);

      await ApplyLocalState(filePath, attributes, readOnlyOption).ConfigureAwait(false);
    }

    /// <summary>
    /// Only IOException and UnauthorizedAccessException are caught here: by then the placeholder
    /// has already moved, so the move still counts as a success and the parent folder is sent for
    /// permission re-evaluation. Other exceptions reach MoveItemAsync's catch-all and turn the move
    /// into a failure.
    /// </summary>
    private async Task SetFileLocalStateOnMoveWithRecoveryEscalation(IRemoteFile file, FilePath filePath)
    {
      try
      {
        await SetFileLocalStateOnMove(file, filePath).ConfigureAwait(false);
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        EscalateRecoveryAfterMove(file, filePath, ex);
      }
    }

    private void EscalateRecoveryAfterMove(IRemoteFile file, FilePath filePath, Exception ex)
    {
      // The parent's unique id is read through the base item interface; it is logged and passed to
      // the recovery notifier.
      var folderUrn = ((IRemoteFileSystemItem)file).ParentId.UniqueId.Value;
      _logger.Log(LogType.Warning, ex,
        "Failed to apply local file state after remote move for `{Path}`; escalating permission re-evaluation for parent folder {ParentUrn}",
        filePath.Value, folderUrn);
      _permissionsRecoveryNotifier.NotifyApplyFailed(folderUrn);
    }

    /// <summary>
    /// Create variant: compliance is written only when it is NotSupported, and a null read-only
    /// option means no read-only scope is opened.
    /// </summary>
    private async Task SetFileLocalStateOnCreate(IRemoteFile file, FilePath filePath)
    {
      var attributes = BuildFileAttributesForCreate(file);
      var readOnlyOption = ResolveReadOnlyOptionForCreate(file);

      await ApplyLocalState(filePath, attributes, readOnlyOption).ConfigureAwait(false);
    }

    /// <summary>
    /// Example: status Unknown adds nothing; NotSupported or any other known status adds the
    /// compliance information. The lock is added separately by AddLockAttributeIfPresent.
    /// </summary>
    private static List<IItemAttribute> BuildFileAttributesForMove(IRemoteFile file)
    {
      var attributes = new List<IItemAttribute>();

      if (file.ComplianceInformation.ComplianceStatus != FileComplianceStatus.Unknown)
      {
        attributes.Add(file.ComplianceInformation);
      }

      AddLockAttributeIfPresent(file, attributes);

      return attributes;
    }

    /// <summary>
    /// Unlike the move variant, known compliance statuses other than NotSupported are left off
    /// newly created files.
    /// </summary>
    private static List<IItemAttribute> BuildFileAttributesForCreate(IRemoteFile file)
    {
      var attributes = new List<IItemAttribute>();

      if (file.ComplianceInformation.ComplianceStatus == FileComplianceStatus.NotSupported)
      {
        attributes.Add(file.ComplianceInformation);
      }

      AddLockAttributeIfPresent(file, attributes);

      return attributes;
    }

    private static void AddLockAttributeIfPresent(IRemoteFile file, List<IItemAttribute> attributes)
    {
      if (IsActionableLock(file.LockInformation.LockStatus))
      {
        attributes.Add(file.LockInformation);
      }
    }

    /// <summary>
    /// Only LockedByMe and ReadOnlyLockFromOtherUser count; any other lock status adds no lock
    /// attribute and never yields Restore.
    /// </summary>
    private static bool IsActionableLock(FileLockStatus lockStatus) =>
      lockStatus == FileLockStatus.LockedByMe || lockStatus == FileLockStatus.ReadOnlyLockFromOtherUser;

    /// <summary>
    /// Precedence: a read-only lock from another user or a read-only parent gives SetReadOnly;
    /// failing that, LockedByMe gives Restore; otherwise null. Example: LockedByMe inside a
    /// read-only parent gives SetReadOnly. The permission query runs on every call, even when the
    /// lock alone decides.
    /// </summary>
    private ReadOnlyOption? ResolveReadOnlyOptionForCreate(
      IRemoteFile file)
    {
      var lockStatus = file.LockInformation.LockStatus;
      var isActionableLock = IsActionableLock(lockStatus);
      var isReadOnlyLock = lockStatus == FileLockStatus.ReadOnlyLockFromOtherUser;
      var isReadOnlyPermission = _filePermissionQuery.IsReadOnly(file.ParentId.UniqueId.Value);

      if (isReadOnlyLock || isReadOnlyPermission)
      {
        return ReadOnlyOption.SetReadOnly;
      }

      if (isActionableLock)
      {
        return ReadOnlyOption.Restore;
      }

      return null;
    }

    private ReadOnlyOption ResolveReadOnlyOptionForMove(
      IRemoteFile file)
    {
      // Example: an unlocked file in a writable parent resolves to null on create, which becomes
      // DontRestore here.
      return ResolveReadOnlyOptionForCreate(file) ?? ReadOnlyOption.DontRestore;
    }

    private async Task ApplyLocalState(
      FilePath filePath,
      List<IItemAttribute> fileAttributes,
      ReadOnlyOption? readOnlyOption)
    {
      // A using over null is legal in C# and disposes nothing. The scope is created before the
      // attribute write, so it spans that write.
      using (readOnlyOption.HasValue
        ? _readOnlyFileStatusExecutorFactory.Create(readOnlyOption.Value, filePath)
        : null)
      {
        // With an empty attribute list no property update happens, but a non-null option still
        // creates and disposes a read-only scope.
        if (fileAttributes.Count > 0)
        {
          await _propertyManager.UpdateFileLocalStateAsync(filePath, fileAttributes).ConfigureAwait(false);
        }
      }
    }

    /// <summary>
    /// Only files whose parent placeholder carries the Pinned attribute are hydrated; if the
    /// parent's attributes cannot be read, hydration is silently skipped.
    /// </summary>
    private void RequestHydration(FolderPath parentPath, FilePath filePath)
    {
      var parentAttributes = TryGetPlaceholderAttributes(parentPath);
      if (parentAttributes == null)
      {
        return;
      }

      if (parentAttributes.Value.HasFlag(PlaceholderAttributes.Pinned))
      {
        // Not awaited, so the create handler returns without waiting for the content; expected
        // failures are logged inside HydrateFileAsync.
        HydrateFileAsync(filePath).FireAndForget();
      }
    }

    /// <summary>
    /// CloudFileApiException and ExpectedException are logged as errors; any other exception stays
    /// in the unawaited task.
    /// </summary>
    private async Task HydrateFileAsync(FilePath filePath)
    {
      try
      {
        using (var filePlaceholder = _placeholderFactory.OpenPlaceholder(filePath))
        {
          await filePlaceholder.HydratePlaceholderAsync(CancellationToken.None).ConfigureAwait(false);
        }
      }
      catch (Exception ex) when (ex is CloudFileApiException || ex is ExpectedException)
      {
        _logger.Log(LogType.Error, ex,
          "New remote pinned file `{Path}` could not be hydrated.",
          filePath.Value);
      }
    }

    /// <summary>
    /// Returns null instead of throwing when the placeholder cannot be opened or read through the
    /// cloud file API; other exception types propagate.
    /// </summary>
    private PlaceholderAttributes? TryGetPlaceholderAttributes(string path)
    {
      try
      {
        using (var placeholder = _placeholderFactory.OpenPlaceholder(path))
        {
          return placeholder.GetPlaceholderAttributes();
        }
      }
      catch (CloudFileApiException)
      {
        return null;
      }
    }

    /// <summary>
    /// Local state is awaited before hydration is requested, so an exception from the state step
    /// skips hydration and propagates to the create handler.
    /// </summary>
    private async Task FixLocalStateIfNeeded(IRemoteFile file, FolderPath parentPath, FilePath filePath)
    {
      await SetFileLocalStateOnCreate(file, filePath).ConfigureAwait(false);
      RequestHydration(parentPath, filePath);
    }

    /// <summary>
    /// A failed create is returned as is, with no local state applied. The file path is built from
    /// the parent and the remote name, which is the name the placeholder was created under.
    /// </summary>
    public async Task<IApplyToDiskResult> OnFileCreatedAsync(FolderPath parentPath, IRemoteFile fileDetails)
    {
      var placeholderMetadata = _placeholderMetadataFactory.CreatePlaceholderMetadata(fileDetails);
      var createItemResult = CreateItem(parentPath, placeholderMetadata);
      if (!createItemResult.Success)
      {
        return createItemResult;
      }

      var filePath = new FilePath(Path.Combine(parentPath.Value, fileDetails.Name.Value));
      await FixLocalStateIfNeeded(fileDetails, parentPath, filePath).ConfigureAwait(false);

      return createItemResult;
    }

    /// <summary>
    /// Only successful items that are files get local state; folders and failures pass through
    /// unchanged. Files are handled one after another. Items dropped as duplicates by CreateItems
    /// are absent from the result.
    /// </summary>
    public async Task<Dictionary<IRemoteFileSystemItem, IApplyToDiskResult>> OnItemsCreatedAsync(
      FolderPath parentPath, IEnumerable<IRemoteFileSystemItem> itemsDetails)
    {
      var createResult = CreateItems(parentPath, itemsDetails);

      foreach (var keyValuePair in createResult)
      {
        if (keyValuePair.Value.Success && keyValuePair.Key is IRemoteFile file)
        {
          var filePath = new FilePath(Path.Combine(parentPath.Value, file.Name.Value));
          await FixLocalStateIfNeeded(file, parentPath, filePath).ConfigureAwait(false);
        }
      }

      return createResult;
    }

    /// <summary>
    /// Not async, so the argument checks throw directly to the caller instead of producing a
    /// faulted task.
    /// </summary>
    public Task<IApplyToDiskResult> OnFileDeletedAsync(FilePath filePath, bool sendToRecycleBin,
      IRemoteFile fileDetails)
    {
      Check.IsNotNullOrWhitespace(filePath.Value, nameof(filePath.Value));
      Check.IsNotNull(fileDetails, nameof(fileDetails));

      // DeleteItem runs synchronously inside this block, so the DontRestore scope is disposed only
      // after the deletion attempt has finished.
      using (_readOnlyFileStatusExecutorFactory.Create(ReadOnlyOption.DontRestore, filePath))
      {
        return Task.FromResult(DeleteItem());
      }

      IApplyToDiskResult DeleteItem()
      {
        try
        {
          // Opened with read, write and delete sharing, so handles held elsewhere do not block the
          // open. The identity check runs before anything is deleted.
          using (var filePlaceholder = _placeholderFactory.OpenPlaceholder(filePath,
            default(FileAccess), FileMode.Open, FileShare.Read | FileShare.Write | FileShare.Delete))
          {
            var expectedId = fileDetails.Id;
            var filePathValue = new FileSystemPath(filePath);
            // ExistsWithExpectedId falls through to the actual deletion below.
            var existingStatus = GetItemStatus(filePathValue, expectedId);

            // Handle the case where the file does not exist
            if (existingStatus.Status == ExistingItemIdStatus.DoesNotExist)
            {
              _logger.Log(LogType.Warning, "Unable to delete `{Path}` because it does not exist. However, this is being marked as a Success to not propagate any errors up the chain",
                filePath.Value);
              return ApplyToDiskResult.SuccessResult;
            }

            // Handle the case where there is an item with the same name but a different ID
            if (existingStatus.Status == ExistingItemIdStatus.ExistsWithUnexpectedId)
            {
              _logger.Log(LogType.Warning, "Failed to delete `{Path}` due to placeholderID mismatch. An item with the same name but a different ID already exists in the workspace.", filePath.Value);
              return new ApplyToDiskResult.Failure(new IOException("An item with the same name but a different ID already exists in the workspace"));
            }

            // Reached only when an item with the expected ID exists at the path; sendToRecycleBin
            // is passed through unchanged.
            filePlaceholder.Delete(false, sendToRecycleBin);
          }
        }
        catch (CloudFileApiException apiException) when (apiException.Type == CloudFileApiExceptionType.DirectoryNotFound)
        {
          // This is the case where the sync root directory is deleted
          return ApplyToDiskResult.SuccessResult;
        }
        catch (CloudFileApiException ex)
        {
          // Every other cloud file API error becomes a failure carrying that exception.
          _logger.Log(LogType.Warning,
            "Failed to delete the file at `{Path}` due to CloudFileApiException: `{Message}`",
            filePath.Value, ex.Message);
          return new ApplyToDiskResult.Failure(ex);
        }
        catch (IOException ex)
        {
          _logger.Log(LogType.Warning, "Failed to delete the file at `{Path}` due to IOException: `{Message}`",
            filePath.Value, ex.Message);

          return new ApplyToDiskResult.Failure(ex);
        }

        // Reached after a successful Delete.
        return ApplyToDiskResult.SuccessResult;
      }
    }

    /// <summary>
    /// The lock-aware path runs only when both the previous and the changed attributes contain lock
    /// information; otherwise the attributes are written without a read-only scope.
    /// </summary>
    public async Task OnFileAttributesChangedAsync(FilePath filePath,
      IEnumerable<IItemAttribute> previousAttributes,
      IEnumerable<IItemAttribute> changedAttributes)
    {
      var newLockInfo = changedAttributes.OfType<IFileLockInformation>().FirstOrDefault();
      var previousLockInfo = previousAttributes.OfType<IFileLockInformation>().FirstOrDefault();
      if (newLockInfo != null && previousLockInfo != null)
      {
        // Example: previous LockedByMe and new ReadOnlyLockFromOtherUser gives SetReadOnly;
        // previous ReadOnlyLockFromOtherUser and new LockedByMe with an unresolved parent gives
        // DontRestore; LockedByMe to any status other than ReadOnlyLockFromOtherUser gives
        // Restore.
        var restoreState = newLockInfo.LockStatus == FileLockStatus.ReadOnlyLockFromOtherUser ? ReadOnlyOption.SetReadOnly :
          previousLockInfo.LockStatus == FileLockStatus.ReadOnlyLockFromOtherUser ?
            // The read-only lock from another user was released: restore Windows read-only only when
            // the parent folder is read-only.
            (TryGetParentFolderUrn(filePath, out var parentUrn) && _filePermissionQuery.IsReadOnly(parentUrn)
              ? ReadOnlyOption.Restore
              : ReadOnlyOption.DontRestore) :
            ReadOnlyOption.Restore;

        using (_readOnlyFileStatusExecutorFactory.Create(restoreState, filePath))
        {
          await _propertyManager.UpdateFileLocalStateAsync(filePath, changedAttributes).ConfigureAwait(false);
        }
      }
      else
      {
        await _propertyManager.UpdateFileLocalStateAsync(filePath, changedAttributes).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// On false, parentUrn stays empty. False covers a path with no directory part, a parent that
    /// is not a placeholder or has no identity, and a logged CloudFileApiException; other
    /// exceptions propagate.
    /// </summary>
    private bool TryGetParentFolderUrn(FilePath filePath, out string parentUrn)
    {
      parentUrn = string.Empty;
      var parentPath = Path.GetDirectoryName(filePath.Value);
      if (string.IsNullOrEmpty(parentPath))
      {
        return false;
      }

      try
      {
        using (var parentPlaceholder = _placeholderFactory.OpenPlaceholder(parentPath))
        {
          if (!parentPlaceholder.TryGetPlaceholderInfo(out var info) || info?.PlaceholderIdentity == null)
          {
            return false;
          }

          // The identity bytes are deserialized into a FileSystemId, and its unique id is the same
          // kind of value the create path passes to the permission query.
          parentUrn = FileSystemId.Deserialize(info.PlaceholderIdentity.ToByteArray()).UniqueId.Value;
          return true;
        }
      }
      catch (CloudFileApiException ex)
      {
        _logger.Log(LogType.Warning, ex,
          "Failed to open parent placeholder for `{Path}` to evaluate folder-level read-only permissions.",
          filePath.Value);
        return false;
      }
    }

    public async Task OnFolderAttributesChangedAsync(FilePath filePath, IEnumerable<IItemAttribute> folderAttributes)
    {
      await _propertyManager.UpdateFolderLocalStateAsync(filePath, folderAttributes).ConfigureAwait(false);
    }

    /// <summary>
    /// The fallback removes the original path with the recycle bin off; MoveItemAsync uses it when
    /// the source exists but the destination parent is missing or offline.
    /// </summary>
    public async Task<IApplyToDiskResult> OnFileMovedAsync(FilePath filePath, FilePath originalFilePath,
      IRemoteFile fileDetails)
    {
      return await MoveItemAsync(filePath, originalFilePath, fileDetails.Id, () => OnFileDeletedAsync(originalFilePath, false, fileDetails),
          fileDetails).ConfigureAwait(false);
    }

    /// <summary>
    /// An exclusive oplock is taken first; if it cannot be obtained, a failure is returned before
    /// any change. IdentityChanged is always set. Example: with fileContentChanged true, the
    /// options are IdentityChanged and DehydratePlaceholder.
    /// </summary>
    public IApplyToDiskResult OnFileUpdated(FilePath filePath, IRemoteFile fileDetails, bool fileContentChanged)
    {
      var metadata = _placeholderMetadataFactory.CreatePlaceholderMetadata(fileDetails);

      using (_readOnlyFileStatusExecutorFactory.Create(ReadOnlyOption.Restore, filePath))
      {
        // Starts completed, so if UpdatePlaceholder never runs or throws, the finally disposes the
        // placeholder at once.
        var rehydrateTask = Task.CompletedTask;

        // The finally below is only entered once the oplocked placeholder has been obtained.
        IPlaceholder placeholder = null;
        try
        {
          placeholder = _placeholderFactory.OplockPlaceholder(
              filePath,
              exclusive: true);
        }
        catch (CloudFileApiException apiException)
        {
          _logger.Log(LogType.Warning, apiException,
            "Failed to update `{Path}` because an oplock could not be obtained",
            filePath.Value);
          return new ApplyToDiskResult.Failure(apiException);
        }

        try
        {
          var updateOptions = UpdatePlaceholderOptions.IdentityChanged;
          if (fileContentChanged)
          {
            updateOptions |= UpdatePlaceholderOptions.DehydratePlaceholder;
          }

          // The placeholder must stay open while this task runs, so the finally hands both to the
          // deferred-disposal helper.
          rehydrateTask = placeholder.UpdatePlaceholder(metadata, updateOptions);
          return ApplyToDiskResult.SuccessResult;
        }
        catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.DirectoryNotFound)
        {
          _logger.Log(LogType.Warning, ex, "Failed to update `{Path}` because it does not exist",
            filePath.Value);
          return new ApplyToDiskResult.Failure(ex);
        }
        catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.NotInSyncWithTheCloud)
        {
          _logger.Log(LogType.Warning, ex, "Failed to update `{Path}` because it isn't in sync with the cloud",
            filePath.Value);
          return new ApplyToDiskResult.Failure(ex);
        }
        catch (CloudFileApiException ex)
        {
          _logger.Log(LogType.Warning, ex,
            "Sync notification to update the file `{Path}` could not be applied due to an error.",
            filePath.Value);
          return new ApplyToDiskResult.Failure(ex);
        }
        finally
        {
          DisposePlaceholderAfterRehydrateIsComplete(rehydrateTask, placeholder);
        }
      }
    }
    /// <summary>
    /// Unlike update, the placeholder is marked in sync first and IdentityChanged is not set. A
    /// content change adds DehydratePlaceholder and BlockUntilOplockComplete. A failure to obtain
    /// the oplock is not caught here and propagates to the caller.
    /// </summary>
    public IApplyToDiskResult OnFileReverted(FilePath filePath, IRemoteFile fileDetails, bool fileContentChanged)
    {
      var metadata = _placeholderMetadataFactory.CreatePlaceholderMetadata(fileDetails);

      using (_readOnlyFileStatusExecutorFactory.Create(ReadOnlyOption.Restore, filePath))
      {
        var rehydrateTask = Task.CompletedTask;

        var placeholder = _placeholderFactory.OplockPlaceholder(
            filePath,
            exclusive: true);

        try
        {
          var updateOptions = UpdatePlaceholderOptions.None;
          if (fileContentChanged)
          {
            updateOptions |= UpdatePlaceholderOptions.DehydratePlaceholder
                             | UpdatePlaceholderOptions.BlockUntilOplockComplete;
          }

          // If SetInSync throws, the update is skipped and the placeholder is disposed right away,
          // because rehydrateTask is still completed.
          placeholder.SetInSync(true);
          rehydrateTask = placeholder.UpdatePlaceholder(metadata, updateOptions);
          return ApplyToDiskResult.SuccessResult;
        }
        catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.DirectoryNotFound)
        {
          _logger.Log(LogType.Warning, ex, "Failed to revert `{Path}` because it does not exist",
            filePath.Value);
          return new ApplyToDiskResult.Failure(ex);
        } 
        catch (CloudFileApiException ex)
        {
          _logger.Log(LogType.Warning, ex, "Failed to revert the file at `{Path}` due to an IO Exception.",
            filePath.Value);
          return new ApplyToDiskResult.Failure(ex);
        }
        finally
        {
          DisposePlaceholderAfterRehydrateIsComplete(rehydrateTask, placeholder);
        }
      }
    }

    /// <summary>
    /// The local function keeps the placeholder in a using until rehydrateTask ends, so the handle
    /// outlives the handler's return; a faulted task still disposes the placeholder before its
    /// exception surfaces through AwaitTaskToPropagateExceptions.
    /// </summary>
    private static void DisposePlaceholderAfterRehydrateIsComplete(Task rehydrateTask, IPlaceholder placeholder)
    {
      async Task DisposeWhenRehydrated()
      {
        using (placeholder)
        {
          await rehydrateTask.ConfigureAwait(false);
        }
      }

      DisposeWhenRehydrated().AwaitTaskToPropagateExceptions();
    }

    /// <summary>
    /// The metadata must be directory metadata, or the cast throws. On-demand population is turned
    /// off before creation. A naming standard takes precedence over the icon, and the icon is used
    /// only when both it and its IconPath are non-null.
    /// </summary>
    public async Task<IApplyToDiskResult> OnFolderCreatedAsync(FolderPath folderPath, IRemoteFolder folderDetails)
    {
      var placeholderMetadata = _placeholderMetadataFactory.CreatePlaceholderMetadata(folderDetails);
      var directoryMetadata = (PlaceholderMetadata.Directory)placeholderMetadata;
      directoryMetadata.OnDemandPopulation = false;
      var result = CreateItem(folderPath, placeholderMetadata);
      if (result.Success)
      {
        var attributesToSet = new List<IItemAttribute>();
        if (folderDetails.NamingStandard.HasNamingStandard)
        {
          attributesToSet.Add(folderDetails.NamingStandard);
        }
        else
        {
          if (folderDetails.Icon != null && folderDetails.Icon.IconPath != null)
          {
            attributesToSet.Add(folderDetails.Icon);
          }
        }

        if (attributesToSet.Any())
        {
          // folderPath is the parent under which the placeholder was created, so the new folder's
          // own path is that parent combined with the metadata name.
          await _propertyManager.UpdateFolderLocalStateAsync(Path.Combine(folderPath.Value, directoryMetadata.Name).ToFileSystemPath(), attributesToSet).ConfigureAwait(false);
        }
      }

      return result;
    }

    /// <summary>
    /// throwOnFailure only affects the general CloudFileApiException branch; any other exception
    /// type is always returned as a Failure.
    /// </summary>
    public Task<IApplyToDiskResult> OnFolderDeletedAsync(FolderPath folderPath, bool recursive = false,
      bool throwOnFailure = false)
    {
      IApplyToDiskResult applyToDiskResult;
      try
      {
        using (var filePlaceholder = _placeholderFactory.OpenPlaceholder(folderPath))
        {
          filePlaceholder.Delete(true, false);
          applyToDiskResult = ApplyToDiskResult.SuccessResult;
        }
      }
      catch (CloudFileApiException cloudFileApiException) when (cloudFileApiException.Type ==
                                                                CloudFileApiExceptionType.NotInSyncWithTheCloud)
      {
        // CF_INVALID_STATE is thrown when CanAllItemsBeDeleted fails because folder has (or might have) files that are not in sync.
        // Treat as a successful deletion with no placeholder to remove.
        applyToDiskResult = ApplyToDiskResult.SuccessResult;
      }
      catch (CloudFileApiException e)
      {
        _logger.Log(LogType.Warning, e, "Failed to delete the placeholder for '{Path}': {Message}", folderPath.Value,
          e.Message);

        if (throwOnFailure)
        {
          throw new RemoteFileSystemChangeNotifierException($"Failed to delete the placeholder for '{folderPath.Value}'", e);
        }
        applyToDiskResult = new ApplyToDiskResult.Failure(e);
      }
      catch (Exception ex)
      {
        _logger.Log(LogType.Warning, ex, "Unknown failure to delete the placeholder for '{Path}': {Message}", folderPath.Value,
          ex.Message);

        applyToDiskResult = new ApplyToDiskResult.Failure(ex);

      }

      return Task.FromResult(applyToDiskResult);
    }

    /// <summary>
    /// The Where filter is lazy, so each folder's existence is checked only when the loop reaches
    /// it. A folder counts as empty when it holds nothing, or nothing but desktop.ini (matched
    /// case-insensitively). A failed delete throws and stops the rest of the list; otherwise an
    /// already completed task is returned.
    /// </summary>
    public Task OnFolderDeleteParentHierarchyIfEmptyAsync(IEnumerable<FolderPath> orderedFolderPaths)
    {
      foreach (var folderPath in orderedFolderPaths.Where(fp => _fileSystem.DirectoryExists(fp)))
      {
        // Entries are compared as full paths against the folder's own desktop.ini path.
        if (!_fileSystem.EnumerateFileSystemEntries(folderPath, "*", SearchOption.TopDirectoryOnly).Any(path =>
              !path.Equals(Path.Combine(folderPath.Value, "desktop.ini"),
                StringComparison.OrdinalIgnoreCase)))
        {
          DeletePlaceholder(folderPath);
        }
      }

      return Task.CompletedTask;
    }

    /// <summary>
    /// Unlike OnFolderDeletedAsync, every CloudFileApiException, including NotInSyncWithTheCloud,
    /// is rethrown wrapped.
    /// </summary>
    private void DeletePlaceholder(FolderPath folderPath)
    {
      try
      {
        using (var filePlaceholder = _placeholderFactory.OpenPlaceholder(folderPath))
        {
          filePlaceholder.Delete(true, false);
        }
      }
      catch (CloudFileApiException e)
      {
        throw new RemoteFileSystemChangeNotifierException($"Failed to delete the placeholder for '{folderPath.Value}'", e);
      }
    }

    /// <summary>
    /// The fallback folder delete uses the defaults, so failures are returned rather than thrown.
    /// </summary>
    public Task<IApplyToDiskResult> OnFolderMovedAsync(FolderPath folderPath, FolderPath originalFolderPath, RemoteFolder folderDetails)
    {
      return MoveItemAsync(folderPath, originalFolderPath, folderDetails.Id, () => OnFolderDeletedAsync(originalFolderPath), folderDetails);
    }

    public void RegisterSubscription(FolderPath subscriptionRootPath)
    {
      _engineSubscriptionRegistrar.RegisterSubscription(subscriptionRootPath);
    }

    public void UnregisterSubscription(FolderPath subscriptionRootPath)
    {
      _engineSubscriptionRegistrar.UnregisterSubscription(subscriptionRootPath);
    }

    /// <summary>
    /// Names are grouped case-insensitively, and every copy of a repeated name is dropped, not just
    /// the extra ones. Example: "A.txt", "a.txt", "b.txt" creates only b.txt and logs A.txt/a.txt
    /// as duplicates. The returned dictionary holds only the kept items.
    /// </summary>
    private Dictionary<IRemoteFileSystemItem, IApplyToDiskResult> CreateItems(FileSystemPath itemPath,
      IEnumerable<IRemoteFileSystemItem> fileSystemItems)
    {
      //Remove duplicates in a file system item.
      var filteredDuplicatesFileSystemItems = fileSystemItems
        .GroupBy(f => f.Name.Value, StringComparer.OrdinalIgnoreCase)
        .Where(g => g.Count() == 1)
        .Select(g => g.First())
        .ToList();

      // Used only to list the skipped names in the warning.
      var duplicateFileNames = fileSystemItems.Select(x => x.Name.Value).GetDuplicateStrings(StringComparer.OrdinalIgnoreCase);
      if (duplicateFileNames.Any())
      {
        _logger.Log(LogType.Warning,
          "Ignored to locally create duplicate filenames: {duplicateFileNames}",
          string.Join("; ", duplicateFileNames));
      }

      var placeholderMetadata = filteredDuplicatesFileSystemItems.Select(x =>
      {
        var metadata = _placeholderMetadataFactory.CreatePlaceholderMetadata(x);
        // Directories are created with on-demand population disabled, as in OnFolderCreatedAsync.
        if (metadata is PlaceholderMetadata.Directory directoryMetadata)
        {
          directoryMetadata.OnDemandPopulation = false;
        }
        return metadata;
      }).ToList();

      var createResult =
        _placeholderFactory.CreatePlaceholders(placeholderMetadata, itemPath);

      return filteredDuplicatesFileSystemItems.ToDictionary(
        k => k,
        v =>
        {
          // Results are keyed by item name and exceptions by full path under itemPath. A failed
          // item gets its own exception, then the batch exception, then an
          // InvalidOperationException, so every failure carries an exception.
          if (createResult.IndividualResults.TryGetValue(v.Name.Value, out var result) &&
              result == CreatePlaceholderResult.Success)
          {
            return ApplyToDiskResult.SuccessResult;
          }

          var fullFilePath = Path.Combine(itemPath.Value, v.Name.Value).ToFileSystemPath();

          return createResult.IndividualExceptions.TryGetValue(fullFilePath, out var exception)
            ? (IApplyToDiskResult)new ApplyToDiskResult.Failure(exception)
            : createResult.Exception == null
              ? new ApplyToDiskResult.Failure(
                new InvalidOperationException("No exception available for create item placeholder result"))
              : new ApplyToDiskResult.Failure(createResult.Exception);
        });
    }

    /// <summary>
    /// Single-item form of the same lookup. When the name is missing from the results, the batch
    /// exception is used, or an InvalidOperationException if the batch has none.
    /// </summary>
    private IApplyToDiskResult CreateItem(FileSystemPath itemPath, IPlaceholderMetadata fileSystemItemMetadata)
    {
      var createResult = _placeholderFactory.CreatePlaceholders(new[] { fileSystemItemMetadata }, itemPath);
      if (createResult.IndividualResults.TryGetValue(fileSystemItemMetadata.Name, out var result))
      {
        if (result == CreatePlaceholderResult.Success)
        {
          return ApplyToDiskResult.SuccessResult;
        }

        var fullFilePath = Path.Combine(itemPath.Value, fileSystemItemMetadata.Name).ToFileSystemPath();

        var valueTaskCompletionSource = createResult.IndividualExceptions.TryGetValue(fullFilePath, out var exception)
          ? exception
          : createResult.Exception ?? new InvalidOperationException("No failure details returned for ApplyToDisk operation");

        return new ApplyToDiskResult.Failure(valueTaskCompletionSource);
      }

      return createResult.Exception == null
        ? new ApplyToDiskResult.Failure(
          new InvalidOperationException("No exception available for create item placeholder result"))
        : new ApplyToDiskResult.Failure(createResult.Exception);
    }

    /// <summary>
    /// Four outcomes: source present with destination parent present and online runs an identity
    /// check, then the move; source present with parent missing or offline deletes the original;
    /// source gone with parent present checks whether the move already happened; neither present
    /// fails. Any exception becomes a Failure.
    /// </summary>
    private async Task<IApplyToDiskResult> MoveItemAsync(FileSystemPath itemPath,
      FileSystemPath originalItemPath, FileSystemId expectedId, Func<Task<IApplyToDiskResult>> deleteOriginalItem,
      IRemoteFileSystemItem remoteFileSystemItem)
    {
      try
      {
        // Extended paths are used for every existence check here and for the file path given to
        // local state after the move.
        string sourceExtendedPath = originalItemPath.GetExtendedPath();
        string destinationExtendedPath = itemPath.GetExtendedPath();
        string destinationParentPath = Path.GetDirectoryName(destinationExtendedPath);
        bool sourceIsFile = _fileSystem.FileExists(sourceExtendedPath);
        bool sourceIsDirectory = _fileSystem.DirectoryExists(sourceExtendedPath);
        bool sourceExists = sourceIsFile || sourceIsDirectory;

        bool destinationParentExists = _fileSystem.DirectoryExists(destinationParentPath);
        var logData = new List<KeyValuePair<string, string>>
        {
          new KeyValuePair<string, string>("isFile", sourceIsFile.ToString()),
          new KeyValuePair<string, string>("isFolder", sourceIsDirectory.ToString()),
          new KeyValuePair<string, string>("sourceExists", sourceExists.ToString()),
          new KeyValuePair<string, string>("destinationParentExists", destinationParentExists.ToString()),
          new KeyValuePair<string, string>("itemExtendedPath", destinationExtendedPath),
          new KeyValuePair<string, string>("originalItemExtendedPath", sourceExtendedPath),
          new KeyValuePair<string, string>("expectedId", expectedId.UniqueId.Value)
        };

        // An offline destination parent is treated as absent, which sends an existing source down
        // the delete path.
        if (destinationParentExists)
        {
          using (var destinationParent = _placeholderFactory.OpenPlaceholder(destinationParentPath))
          {
            var attributes = destinationParent.GetPlaceholderAttributes();
            if (attributes.HasFlag(PlaceholderAttributes.Offline))
            {
              destinationParentExists = false;

              _logger.Log(LogType.Warning, logData,
                "While applying remote move from `{OriginalPath}` to '{ItemPath}', the destination folder was offline.",
                originalItemPath.ToString(), itemPath.ToString());
            }

          }

        }

        //there are edge cases when moving a file directory via file explorer with sibling sharing the same name when moving only differ in casing,
        //both file and directory should be able to coexist in the same parent directory.
        
        //edge case a.If moving a file (against a directory):
        //1. if the srcExists.
        //2. if destination Folder Exists.
        if (sourceExists && destinationParentExists)
        {
          //this data hygiene step surfaces edge case when dealing with a file move when item move happens when moving between two directories which are only different in casing:
          //e.g. "/Folder A/file.txt" → "/folder a/file.txt".
          //internally, if destination Folder Exists then file move needs to succeed. 
          //However, if the extended path differs but the source and target path are in fact the same (only differing in
          //casing on Windows) this is an expected situation, which needs to succeed the move.
          //We do a string comparison against itemPath and originalItemPath param to detect when we are in presence of such case.
          if (string.Equals(sourceExtendedPath, destinationExtendedPath, StringComparison.Ordinal)||!string.Equals(sourceExtendedPath, destinationExtendedPath, StringComparison.OrdinalIgnoreCase))
          {
            // Reached when the paths are identical or differ beyond letter case; it is skipped for
            // case-only changes such as "\Folder A\file.txt" to "\folder a\file.txt", where the
            // destination lookup would find the source item itself.
            var existingStatus = GetItemStatus(itemPath, expectedId);
            logData.Add(new KeyValuePair<string, string>("existingId",
              existingStatus.ExistingId?.UniqueId.Value ?? "(none)"));

            if (existingStatus.Status == ExistingItemIdStatus.ExistsWithExpectedId)
            {
              _logger.Log(LogType.Warning, logData,
                "While applying remote move from `{OriginalPath}` to '{ItemPath}', an item with the same ID already exists at the destination location",
                originalItemPath.ToString(), itemPath.ToString());
              return new ApplyToDiskResult.Failure(
                new IOException("Same item exists at both source and destination location"));
            }

            if (existingStatus.Status == ExistingItemIdStatus.ExistsWithUnexpectedId)
            {
              // A differing ID may come from a short 8.3 alias of an existing long name; that case
              // gets a specific conflict failure instead of the generic one.
              if (TryHandleShortLongNameConflict(destinationExtendedPath, sourceExtendedPath, logData,
                    out var conflictResult))
              {
                return conflictResult;
              }

              _logger.Log(LogType.Warning, logData,
                "While applying remote move from `{OriginalPath}` to '{ItemPath}', an item with a different ID already exists at the destination location",
                originalItemPath.ToString(), itemPath.ToString());
              return new ApplyToDiskResult.Failure(
                new IOException("An item with a different ID already exists at the destination location"));
            }
          }

          // Move and SetInSync use the same handle. Local state is applied after the move so it
          // targets the new path, and an IO or access failure there escalates instead of failing
          // the move.
          using (var originalPlaceholder = _placeholderFactory.OpenPlaceholder(originalItemPath))
          {
            originalPlaceholder.Move(itemPath);
            originalPlaceholder.SetInSync(true);

            if (remoteFileSystemItem is IRemoteFile file)
            {
              await SetFileLocalStateOnMoveWithRecoveryEscalation(file, destinationExtendedPath.ToFilePath()).ConfigureAwait(false);
            }

            _logger.Log(LogType.Information, logData,
              "Applied remote move operation from`{OriginalPath}` to '{ItemPath}' on the local workspace.",
              originalItemPath.ToString(), itemPath.ToString());

            return ApplyToDiskResult.SuccessResult;
          }
        }

        //edge case b.If the source exists but the destination parent Folder doesn't, the item was moved outside and the original item is deleted
        if (sourceExists)
        {
          //If the source item exists but the destination parent doesn't then delete the source item
          _logger.Log(LogType.Warning, logData,
            "While applying remote move from `{OriginalPath}` to '{ItemPath}', the destination folder did not exist.",
            originalItemPath.ToString(), itemPath.ToString());

          // For files, the delegate is OnFileDeletedAsync, which checks the ID again at the
          // original path before deleting.
          return await deleteOriginalItem().ConfigureAwait(false);
        }
        //edge case c.If the source doesn't exist but the destination parent does then the item has either already been moved OR is a new item
        if (destinationParentExists)
        {
          // With the source gone, an item with the expected ID at the destination means the move
          // was already applied; that counts as success and its local state is applied again.
          var status = GetItemStatus(itemPath, expectedId);
          logData.Add(new KeyValuePair<string, string>("existingId",
            status.ExistingId?.UniqueId.Value ?? "(none)"));

          if (status.Status == ExistingItemIdStatus.DoesNotExist)
          {
            _logger.Log(LogType.Warning, logData,
              "While applying remote move from `{OriginalPath}` to '{ItemPath}', an item did not exist at either the source or destination location",
              originalItemPath.ToString(), itemPath.ToString());
            return new ApplyToDiskResult.Failure(
              new FileNotFoundException("Neither the source nor destination item exist after the move operation"));
          }

          if (status.Status == ExistingItemIdStatus.ExistsWithUnexpectedId)
          {
            if (TryHandleShortLongNameConflict(destinationExtendedPath, sourceExtendedPath, logData,
                  out var conflictResult))
            {
              return conflictResult;
            }

            _logger.Log(LogType.Warning, logData,
              "While applying remote move from `{OriginalPath}` to '{ItemPath}', an item with a different ID already exists at the destination location",
              originalItemPath.ToString(), itemPath.ToString());
            return new ApplyToDiskResult.Failure(
              new IOException("An item with a different ID already exists at the destination location"));
          }

          _logger.Log(LogType.Warning, logData,
            "While applying remote move from `{OriginalPath}` to '{ItemPath}', an item with the same ID already exists at the destination location. Considering this a no-operation success",
            originalItemPath.ToString(), itemPath.ToString());

          if (remoteFileSystemItem is IRemoteFile file)
          {
            await SetFileLocalStateOnMoveWithRecoveryEscalation(file, destinationExtendedPath.ToFilePath()).ConfigureAwait(false);
          }

          return ApplyToDiskResult.SuccessResult;
        }

        // Reached when the source is gone and the destination parent is missing or offline.
        return new ApplyToDiskResult.Failure(
          new FileNotFoundException("Neither the source nor destination parent exist after the move operation"));
      }
      catch (Exception ex)
      {
        // Only the log wording depends on this; the result is a Failure with the original
        // exception either way.
        bool isAlreadyExists = ex is Win32Exception w32 && w32.NativeErrorCode == ERROR_ALREADY_EXISTS;

        var message = isAlreadyExists
          ? $"Failed to move '{originalItemPath.Value}' to '{itemPath.Value}' locally because it causes duplicate files: {ex.Message}"
          : $"Failed to move '{originalItemPath.Value}' to '{itemPath.Value}: {ex.Message}";

        _logger.Log(LogType.Warning, ex, message);
        return new ApplyToDiskResult.Failure(ex);
      }
    }

    // Checks whether destinationPath is a short-long name conflict and, if so, logs it and returns true with a
    // populated result. Returns false when there is no such conflict or when the file name is unavailable.
    private bool TryHandleShortLongNameConflict(
      string destinationPath,
      string originalPath,
      IReadOnlyCollection<KeyValuePair<string, string>> customProperties,
      out IApplyToDiskResult result)
    {
      // result stays null whenever false is returned.
      result = null;
      string filename = Path.GetFileName(destinationPath);
      if (filename == null)
      {
        return false;
      }

      // A conflict is reported only when the detector also returns the existing long name;
      // otherwise false sends the caller to its generic different-ID failure.
      if (ShortLongNameConflictDetector.IsShortLongNameConflict(destinationPath, filename, _logger, out var existingLongName) && existingLongName != null)
      {
        var conflictException = ShortLongNameConflictDetector.CreateConflictException(destinationPath, existingLongName);
        _logger.Log(LogType.Warning, customProperties,
          "Failed to move `{OriginalPath}` to '{ItemPath}' due to long/short filename collision with existing '{ExistingLongName}'.",
          originalPath, destinationPath, existingLongName);
        result = new ApplyToDiskResult.Failure(conflictException);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Existence is checked on the extended path before a placeholder is opened. An item that
    /// yields no placeholder info counts as an unexpected ID, and IDs are compared only by
    /// UniqueId.
    /// </summary>
    private ItemStatusResult GetItemStatus(FileSystemPath itemPath, FileSystemId expectedId)
    {
      var itemExtendedPath = itemPath.GetExtendedPath();

      var itemExists = _fileSystem.FileExists(itemExtendedPath) || _fileSystem.DirectoryExists(itemExtendedPath);
      if (!itemExists)
      {
        return new ItemStatusResult(ExistingItemIdStatus.DoesNotExist);
      }

      using (var placeholder = _placeholderFactory.OpenPlaceholder(itemPath))
      {
        if (!placeholder.TryGetPlaceholderInfo(out var info))
        {
          return new ItemStatusResult(ExistingItemIdStatus.ExistsWithUnexpectedId);
        }

        if (info == null)
        {
          return new ItemStatusResult(ExistingItemIdStatus.ExistsWithUnexpectedId);
        }

        var existingId = FileSystemId.Deserialize(info.PlaceholderIdentity.ToByteArray());

        return new ItemStatusResult(existingId.UniqueId == expectedId.UniqueId
          ? ExistingItemIdStatus.ExistsWithExpectedId
          : ExistingItemIdStatus.ExistsWithUnexpectedId, existingId);
      }
    }

    /// <summary>
    /// Classifies what occupies a path relative to the ID the remote change expects.
    /// </summary>
    private enum ExistingItemIdStatus
    {
      DoesNotExist,
      ExistsWithExpectedId,
      ExistsWithUnexpectedId
    }

    /// <summary>
    /// Pairs the status with the ID found on disk; ExistingId is null for DoesNotExist and when no
    /// placeholder info could be read.
    /// </summary>
    private sealed class ItemStatusResult
    {
      public FileSystemId ExistingId { get; }
      public ExistingItemIdStatus Status { get; }

      public ItemStatusResult(ExistingItemIdStatus status, FileSystemId existingId = null)
      {
        Status = status;
        ExistingId = existingId;
      }
    }
  }
}
