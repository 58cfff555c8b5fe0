using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.IO;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace CloudFileApi
{
   /// <summary>
   ///    Helper class for <see cref="WorkspaceActivityHintDispatcher" /> operations
   /// </summary>
   internal sealed class WorkspaceActivityHintDispatcherHelper : IWorkspaceActivityHintDispatcherHelper
   {
      /// <summary>
      ///    Initializes a new instance of the <see cref="WorkspaceActivityHintDispatcherHelper" /> class.
      /// </summary>
      /// <param name="scanningSettings">The scanning settings to use</param>
      /// <param name="workspaceActivityHintDispatcher">The workspace activity hint dispatcher to use</param>
      /// <param name="structuredStorageApiChangeFilter">The structured storage api change filter to use</param>
      /// <param name="placeholderFactory">The placeholder factory for clearing spurious modification state</param>
      /// <param name="modifiedPlaceholderInSyncClearer">The clearer for restoring in-sync state after modification</param>
      /// <param name="trackedSizeComparer">Tracked-state comparer used to verify cached state before clearing modifications.</param>
      /// <param name="fileSystem">File system metadata access.</param>
      /// <param name="logger">The logger to use</param>
      public WorkspaceActivityHintDispatcherHelper(IScanningSettings scanningSettings,
         IWorkspaceActivityHintDispatcher workspaceActivityHintDispatcher,
         IStructuredStorageApiChangeFilter structuredStorageApiChangeFilter,
         IPlaceholderFactory placeholderFactory,
         IModifiedPlaceholderInSyncClearer modifiedPlaceholderInSyncClearer,
         ITrackedSizeComparer trackedSizeComparer,
         IFileSystem fileSystem,
         ILogger logger)
      {
         // trackedSizeComparer and fileSystem are not checked. A null value only fails once the
         // spurious-modification path reaches the size comparison.
         Check.IsNotNull(scanningSettings, nameof(scanningSettings));
         Check.IsNotNull(workspaceActivityHintDispatcher, nameof(workspaceActivityHintDispatcher));
         Check.IsNotNull(structuredStorageApiChangeFilter, nameof(structuredStorageApiChangeFilter));
         Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
         Check.IsNotNull(modifiedPlaceholderInSyncClearer, nameof(modifiedPlaceholderInSyncClearer));
         Check.IsNotNull(logger, nameof(logger));

         _scanningSettings = scanningSettings;
         _workspaceActivityHintDispatcher = workspaceActivityHintDispatcher;
         _structuredStorageApiChangeFilter = structuredStorageApiChangeFilter;
         _placeholderFactory = placeholderFactory;
         _modifiedPlaceholderInSyncClearer = modifiedPlaceholderInSyncClearer;
         _trackedSizeComparer = trackedSizeComparer;
         _fileSystem = fileSystem;
         _logger = logger;
      }

      /// <inheritdoc />
      public void ProcessFileSystemNotification(IWorkspaceActivityHint hint, Action legacyAction)
      {
         _logger.Log(LogType.Info, null, null, null,
            "ProcessFileSystemNotification: Path={Path}, EventType={EventType}, Source={Source}, UseScanning={UseScanning}",
            new object[] { hint.Path, hint.EventType, hint.Source, _scanningSettings.UseScanning });

         // Check if we should use scanning instead of event-driven processing
         if (!_scanningSettings.UseScanning)
         {
            // When scanning is off, the legacy action is the only processing done. Nothing is
            // recorded and in-sync is not cleared.
            _logger.Log(LogType.Info, null, null, null, "Using legacy event processing for {Path}", new object[] { hint.Path });
            // Use legacy processing
            legacyAction();
            return;
         }

         // Clear any ModifiedDataSize that the CF API may have set spuriously due to NGEN/MEF
         // scanning the file. This will clear the modified state and set in-sync back to true.
         if (ClearSpuriousModificationIfNeeded(hint.Path))
         {
            // We cleared the modification, don't send as a modify event
            return;
         }

         // Record the hint for scanning to process later.
         RecordHint(hint);

         // Check if we should clear the InSync state when a file is modified
         // Only do this for actual write operations, not for bookkeeping events like CreatedNoData
         if (_scanningSettings.ClearInSyncOnFileModify &&
             hint.EventType == WorkspaceActivityEventType.Modified &&
             hint.ContentChanged)
         {
            // Only real content writes reach this point. Hints absorbed by the
            // spurious-modification check above return earlier and never clear in-sync.
            _modifiedPlaceholderInSyncClearer.Enqueue(hint.Path);
         }
      }

      /// <inheritdoc />
      public void ProcessFileSystemNotification(Action legacyAction)
      {
         // Check if we should use scanning instead of event-driven processing
         if (!_scanningSettings.UseScanning)
         {
            // Use legacy processing
            legacyAction();
         }
      }

      /// <inheritdoc />
      public void ProcessFileSystemNotification(IWorkspaceActivityMoveHint moveHint, Action legacyAction)
      {
         // Check if we should use scanning instead of event-driven processing
         if (_scanningSettings.UseScanning)
         {
            // When scanning is on, move hints skip the spurious-modification check and the in-sync
            // clearing.
            _workspaceActivityHintDispatcher.RecordMoveHint(moveHint);
         }
         else
         {
            // Use legacy processing
            legacyAction();
         }
      }

      /// <inheritdoc />
      public void Shutdown()
      {
         _modifiedPlaceholderInSyncClearer.Shutdown();
      }

      /// <inheritdoc />
      public void Dispose()
      {
         // Dispose only forwards to Shutdown. The clearer's Shutdown may therefore run twice if
         // both are called.
         Shutdown();
      }

      /// <summary>
      ///    Records a hint via the workspace activity hint dispatcher
      /// </summary>
      /// <param name="hint">The workspace activity hint to record</param>
      private void RecordHint(IWorkspaceActivityHint hint)
      {
         _logger.Log(LogType.Info, null, null, null, "Recording hint via dispatcher for {Path}", new object[] { hint.Path });
         _workspaceActivityHintDispatcher.RecordHint(hint);
      }

      private bool ClearSpuriousModificationIfNeeded(FileSystemPath filePath)
      {
         // Only paths flagged by the structured-storage filter are checked. Every other path goes
         // on to be recorded as a normal hint.
         if (!_structuredStorageApiChangeFilter.ShouldAvoidSync(filePath.ToString()))
         {
            return false;
         }

         try
         {
            using (IPlaceholder placeholder = _placeholderFactory.OpenPlaceholder(filePath.ToString()))
            {
               if (!placeholder.TryGetPlaceholderInfo(out PlaceholderInfo info))
               {
                  return false;
               }

               // A zero modified size means the CF API did not flag a change, so there is nothing
               // to clear.
               if (info.ModifiedDataSize == 0)
               {
                  return false;
               }

               // In-sync is restored only when the on-disk size matches the tracked state. A real
               // edit of the file still gets synced.
               if (!IsFileInSyncWithTrackedState(placeholder, filePath))
               {
                  return false;
               }

               // Returning true makes the caller drop the hint entirely.
               placeholder.SetInSync(true);
               return true;
            }
         }
         catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.FileNotFound ||
                                                ex.Type == CloudFileApiExceptionType.DirectoryNotFound)
         {
            // A file deleted between the notification and this check is expected. It is logged at
            // debug level and treated as not cleared.
            _logger.Log(LogType.Debug, "Could not clear ModifiedDataSize for {Path} - file no longer exists", new object[] { filePath });
            return false;
         }
         catch (IOException)
         {
            _logger.Log(LogType.Debug, "Could not read on-disk size for {Path} to confirm tracked state - file no longer accessible", new object[] { filePath });
            return false;
         }
         catch (Exception ex)
         {
            // Any other failure is logged and also returns false, so the hint is still recorded
            // rather than lost.
            _logger.Log(LogType.Warning, null, null, ex, "Failed to clear ModifiedDataSize for structured storage API change at {Path}", new object[] { filePath });
            return false;
         }
      }

      private bool IsFileInSyncWithTrackedState(IPlaceholder placeholder, FileSystemPath filePath)
      {
         return _trackedSizeComparer.CompareSizeToTrackedState(placeholder, filePath, _fileSystem) == TrackedSizeMatchResult.Match;
      }

      private readonly IScanningSettings _scanningSettings;
      private readonly IWorkspaceActivityHintDispatcher _workspaceActivityHintDispatcher;
      private readonly IStructuredStorageApiChangeFilter _structuredStorageApiChangeFilter;
      private readonly IPlaceholderFactory _placeholderFactory;
      private readonly IModifiedPlaceholderInSyncClearer _modifiedPlaceholderInSyncClearer;
      private readonly ITrackedSizeComparer _trackedSizeComparer;
      private readonly IFileSystem _fileSystem;
      private readonly ILogger _logger;
   }
}
