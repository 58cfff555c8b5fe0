/*
 * Compares a subscription's local project folder with its sync store and logs how many scan issues
 * fall into each entity type, operation type and item state. Later it repairs the workspace from
 * that comparison under a store lock, then triggers refresh jobs. StartDiskScanTask builds the
 * concrete WorkspaceScanResult that ApplyWorkspaceScanResultAsync requires, and both derive the
 * project folder from the root folder and the subscription path. CorrectParentPaths rewrites diff
 * record paths from a parent-id map over repeated passes. The nested types carry the results of
 * applying changes locally and of processing a subscription, plus an ad hoc sync response whose
 * IsEmpty is true only when all four lists are empty.
 */
using Autodesk.Common.IO;using Autodesk.Common.Logging;using Autodesk.Extensions.Collections;using Melvitia.Common.Contracts.Interfaces;using Melvitia.Common.Utilities.ExtensionMethods;using Melvitia.FileSystem.Common.Contracts;using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;using Melvitia.RemoteFileSystem.Contracts;using SyncEngine;using SyncEngine.Exceptions;using SyncEngine.Model;using SyncEngine.Scanning;
using System;using System.Collections.Generic;using System.Globalization;using System.IO;using System.Linq;using System.Threading;using System.Threading.Tasks;namespace Melvitia.Core{/// <summary>Represents the local sync manager, which serves to keep a local and remote file system in sync./// </summary>
internal sealed partial class SyncManager:ISyncManager,ISyncManagerPausedProvider,ISyncManagerEvents,IDisposable,ISyncLocalActions,ISyncManagerTriggers,ISyncManagerServicesForJobRefresher,IVirtualFileSystemDispatcher{private IWorkspaceScanResult StartDiskScanTask(ScanSource scanSource,ISubscriptionInfo subscriptionInfo,IPathsRequiringScanTracker pathsRequiringScanTracker,CancellationToken externalCancellationToken){using(var cancelSourceCombined=CancellationTokenSource.CreateLinkedTokenSource(externalCancellationToken,_cancelSyncTaskTokenSource.Token))
{cancelSourceCombined.Token.ThrowIfCancellationRequested();var projectFolderPath=new FolderPath(Path.Combine(_rootFolderPath,subscriptionInfo.SyncStoreAccess.SubscriptionPath.Value));var compareResult=_vfsComparer.CompareWorkspace(scanSource,projectFolderPath,subscriptionInfo.SyncStoreAccess.Store,pathsRequiringScanTracker,subscriptionInfo.DeleteTracker,cancelSourceCombined.Token);var workspaceScanResult=new SyncEngine.Scanning.WorkspaceScanResult(projectFolderPath,compareResult);var customLogProps=new List<KeyValuePair<string,string>>();var enumeratedErrors=workspaceScanResult.AllWorkspaceScanIssues();enumeratedErrors.GroupBy(e=>e.GetType()).ForEach(g=>{customLogProps.Add(new KeyValuePair<string,string>($"Entity type {g.Key.Name}",g.Count().ToString(CultureInfo.InvariantCulture)));});
// Each group adds one property holding its size, formatted in invariant culture, so three issues
// sharing one operation type give a single entry with the value "3".
enumeratedErrors.GroupBy(e=>e.OperationType).ForEach(g=>{customLogProps.Add(new KeyValuePair<string,string>($"Operation type {g.Key}",g.Count().ToString(CultureInfo.InvariantCulture)));});
// The "Entity type", "Operation type" and "Item state" prefixes keep the three groupings apart in
// one flat list, so each issue is counted once in every grouping.
enumeratedErrors.GroupBy(e=>e.ItemState).ForEach(g=>{customLogProps.Add(new KeyValuePair<string,string>($"Item state {g.Key}",g.Count().ToString(CultureInfo.InvariantCulture)));});
// The linked token source cancels if either the caller's token or the sync task token is
// cancelled. Cancellation is checked before the comparison starts and is also passed into it, and
// the source is disposed when the method returns.
_logger.Log(LogType.Info,customLogProps,"Scan results for {path}",workspaceScanResult.ScannedFolderPath);return workspaceScanResult;}}private async Task ApplyWorkspaceScanResultAsync(FolderPath projectFolderPath, IWorkspaceScanResult workspaceScanResult, IPathsRequiringScanTracker pathsRequiringScanTracker)
{var subscriptionInfo=GetSubscriptionInfoFromFolderPath(projectFolderPath);
// The subscription lookup runs before this check. Only the concrete WorkspaceScanResult exposes
// the CompareWorkspaceResult that the repair needs, so any other IWorkspaceScanResult is rejected.
if(!(workspaceScanResult is SyncEngine.Scanning.WorkspaceScanResult scanResult))throw new WorkspaceApplyScanInvalidResultException("The IWorkspaceScanResult provided was not of type WorkspaceScanResult", null);

// The store stays locked for the whole repair and is released before TriggerRefreshJobs runs.
// DiffRecordWithCompletion counts as complete only when a result is set and reports success. The
// shorter SubscriptionProcessResult constructor marks the subscription as found, and NotFound
// builds a fresh instance with empty lists on each access.
var localFolderProjectPath=new FolderPath(Path.Combine(_rootFolderPath,subscriptionInfo.SyncStoreAccess.SubscriptionPath.Value));var compareWorkspaceResult=scanResult.CompareWorkspaceResult;using(var lockedStore=subscriptionInfo.SyncStoreAccess.Store.LockStore("ApplyWorkspaceScanResultAsync"))
{await _vfsComparer.RepairWorkspaceAsync(localFolderProjectPath,compareWorkspaceResult,lockedStore,pathsRequiringScanTracker,subscriptionInfo.DeleteTracker).ConfigureAwait(false);}TriggerRefreshJobs(0,fromLocalActivity: false);}internal class ApplyChangesToLocalResult{public ApplyChangesToLocalResult(State completionState,IEnumerable<DiffRecordWithCompletion> itemStatuses){CompletionState=completionState;ItemStatuses=itemStatuses;}public enum State{Failed,ShouldRecalculate,Succeeded}public State CompletionState{get;}public IEnumerable<DiffRecordWithCompletion> ItemStatuses{get;}}internal class DiffRecordWithCompletion{public DiffRecordWithCompletion(DiffRecord diffRecord){DiffRecord=diffRecord;}public DiffRecord DiffRecord{get;set;}public IApplyToDiskResult Result{get;set;}public bool IsComplete=>Result?.Success??false;}private sealed record SubscriptionProcessResult(bool SubscriptionFound,IEnumerable<string> TrailingWhitespacePaths,IEnumerable<string> LongPaths){public SubscriptionProcessResult (IEnumerable<string> TrailingWhitespacePaths,IEnumerable<string> LongPaths):this (
SubscriptionFound:true,
TrailingWhitespacePaths: TrailingWhitespacePaths,
LongPaths: LongPaths
){}public static SubscriptionProcessResult NotFound=>new SubscriptionProcessResult(SubscriptionFound:false,
TrailingWhitespacePaths: Array.Empty<string>(),LongPaths: Array.Empty<string>());}private IReadOnlyCollection<DiffRecord> CorrectParentPaths(IReadOnlyCollection<DiffRecord> diffRecords,IDictionary<SyncObjectId,RelativePath> idToParentPathMap){var records=diffRecords.Select(x=>new{diff=x,corrected=false});bool recurse=false;do{recurse=false;records=records.Select(x=>{if(x.corrected)
{return x;}var parentId=x.diff.Object.SyncObject.ParentId;RelativePath parentPath;if(!idToParentPathMap.TryGetValue(parentId,out parentPath))
{return x;}var currentPath=(parentPath.Value+"\\"+x.diff.Object.SyncObject.Name).ToRelativePath();
// A corrected folder stores its new path under its own id and sets recurse, so its children are
// corrected on the next pass; file records never trigger another pass. For example, folder F named
// "b", whose parent maps to "a", becomes "a\b" and sets map[F] to "a\b". A file "c" under F then
// becomes "a\b\c" on the following pass. The loop ends after the first pass that corrects no
// folder.
if(!x.diff.IsFileOperation)
{RelativePath existingPath;if(idToParentPathMap.TryGetValue(x.diff.Object.SyncObject.Id,out existingPath))
{_logger.Log(LogType.Warning,"Correcting revert parent path for folder id {folderId} is overwriting an existing relative path mapping. Existing path: {existingPath}. New path: {newPath}.",x.diff.Object.SyncObject.Id,existingPath.Value,currentPath.Value);}idToParentPathMap[x.diff.Object.SyncObject.Id]=currentPath;recurse=true;}return new{diff=x.diff.SetPath(currentPath),corrected=true};}).ToList();}
// Records whose parent id is not in the map keep their original path. A record already marked
// corrected is returned unchanged, and any folder overwriting an existing mapping is logged as a
// warning. Each pass is materialised, so the selection lambdas run before the loop test.
while(recurse);return [..records.Select(x=>x.diff)];}private sealed record AdhocSyncResponse(FileSystemId SyncFolderId,IEnumerable<IRemoteFile> CurrentFiles,IEnumerable<IRemoteFolder> CurrentFolders,IEnumerable<FileSystemId> DeletedFiles,IEnumerable<FileSystemId> DeletedFolders):ISyncResponse{public AdhocSyncResponse(FileSystemId syncFolderId,IEnumerable<IRemoteFile> currentFiles,IEnumerable<FileSystemId> deletedFiles,IEnumerable<IRemoteFolder> currentFolders,IEnumerable<FileSystemId> deletedFolders):this(syncFolderId,currentFiles,currentFolders,deletedFiles,deletedFolders){}public SyncResponseType ResponseType{get;}=new SyncResponseType.Adhoc();public bool IsEmpty=>!CurrentFiles.Any()&&!CurrentFolders.Any()&&!DeletedFiles.Any()&&!DeletedFolders.Any();}}
}
