/*
 * Handles Windows Cloud Filter callbacks for a sync provider. It fills directories with
 * placeholders, streams file contents on demand, and acknowledges deletes and renames. It also
 * turns open, close, delete, rename and resize events into workspace activity hints and
 * FileSystemChanged notifications. Both fetch callbacks go through a hydration request manager
 * that collapses concurrent requests for the same item: the first caller does the work, later
 * callers wait and reuse its completion status, and CompleteRequest in each fetch handler's
 * finally releases them. Each fetch handler keeps an NTSTATUS value as an int that starts at zero,
 * and any nonzero value at the end is sent back to the platform as a failed transfer.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi.Utilities;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using System.Reflection;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Vanara.Extensions;

namespace CloudFileApi
{
   /// <summary>
   /// Serves both as the callback sink and as the source of hydration begin and finish events. The
   /// explicit interface members at the end only forward to the public handlers of the same name.
   /// </summary>
   internal sealed class CloudFilterApiCallbacks : ICloudFilterApiCallbacks, IFileSystemHydrationNotifier
   {
      private readonly IVirtualSyncRootsInfo _virtualSyncRootInfo;
      private readonly IPlaceholderFactory _placeholderFactory;
      private readonly ICloudFilterApi _cloudFilterApi;
      private readonly IFileSystemDispatch _dispatcher;
      private readonly IFileSystemNotificationFactory _fileSystemNotificationFactory;
      private readonly IFolderMonitorController _folderMonitorController;
      private readonly IWorkspaceActivityHintDispatcherHelper _workspaceActivityHintDispatcherHelper;
      private readonly IHydrationRequestManager _hydrationRequestManager;
      private readonly ICloudFilterApiCallbacksSettings _cloudFilterApiCallbacksSettings;
      private readonly ILogger _logger;
      private readonly IOnlineOnlyFileService _onlineOnlyFileService;
      private readonly IFeatureFlags _featureFlags;

      /// <summary>
      /// Raised only through NotifyFileSystemChanged, which drops the notification if the folder
      /// monitor is disabled at the moment it is raised.
      /// </summary>
      public event Action<IFileSystemNotification> FileSystemChanged;
      /// <summary>
      /// Raised by OnFetchData only for the primary request, and only after the enabled check and
      /// the sync root check have passed.
      /// </summary>
      public event EventHandler<HydrationEventArgs> PlaceholderHydrationBegin;
      /// <summary>
      /// Raised in OnFetchData's finally for every call, including waiting duplicates and early
      /// exits where PlaceholderHydrationBegin was not raised.
      /// </summary>
      public event EventHandler<HydrationEventArgs> PlaceholderHydrationFinished;

      public CloudFilterApiCallbacks(
         IVirtualSyncRootsInfo virtualSyncRootInfo,
         IPlaceholderFactory placeholderFactory,
         IFileSystemDispatch dispatcher,
         IFileSystemNotificationFactory fileSystemNotificationFactory,
         ICloudFilterApiIgnoreTriggeredEvents cloudFilterApi,
         IFolderMonitorController folderMonitorController,
         IWorkspaceActivityHintDispatcherHelper workspaceActivityHintDispatcherHelper,
         IHydrationRequestManager hydrationRequestManager,
         ICloudFilterApiCallbacksSettings cloudFilterApiCallbacksSettings,
         IOnlineOnlyFileService onlineOnlyFileService,
         IFeatureFlags featureFlags,
         ILogger logger
      )
      {
         Check.IsNotNull(virtualSyncRootInfo, nameof(virtualSyncRootInfo));
         Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
         Check.IsNotNull(dispatcher, nameof(dispatcher));
         Check.IsNotNull(fileSystemNotificationFactory, nameof(fileSystemNotificationFactory));
         Check.IsNotNull(cloudFilterApi, nameof(cloudFilterApi));
         Check.IsNotNull(workspaceActivityHintDispatcherHelper, nameof(workspaceActivityHintDispatcherHelper));
         Check.IsNotNull(hydrationRequestManager, nameof(hydrationRequestManager));
         Check.IsNotNull(cloudFilterApiCallbacksSettings, nameof(cloudFilterApiCallbacksSettings));
         Check.IsNotNull(onlineOnlyFileService, nameof(onlineOnlyFileService));
         Check.IsNotNull(featureFlags, nameof(featureFlags));
         Check.IsNotNull(logger, nameof(logger));
         _virtualSyncRootInfo = virtualSyncRootInfo;
         _placeholderFactory = placeholderFactory;
         _dispatcher = dispatcher;
         _fileSystemNotificationFactory = fileSystemNotificationFactory;
         _cloudFilterApi = cloudFilterApi;
         _folderMonitorController = folderMonitorController;
         _workspaceActivityHintDispatcherHelper = workspaceActivityHintDispatcherHelper;
         _hydrationRequestManager = hydrationRequestManager;
         _cloudFilterApiCallbacksSettings = cloudFilterApiCallbacksSettings;
         _onlineOnlyFileService = onlineOnlyFileService;
         _featureFlags = featureFlags;
         // Wraps the injected logger so that every entry written by this class carries the class
         // name as its context.
         _logger = logger.CreateContextLogger(new[] { nameof(CloudFilterApiCallbacks) }, null);
      }

      /// <summary>
      /// Answers a platform request to populate a directory. It asks the dispatcher for the child
      /// placeholders, marshals them into a native array and transfers them with CfExecute. It then
      /// marks the directory placeholder in sync, adding the on-demand-population flag when the
      /// response asks for it.
      /// </summary>
      public void OnFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         (bool isPrimary, IReadOnlyRequestInfo requestInfo) = _hydrationRequestManager.StartRequest(callbackInfo);
         // Holds an NTSTATUS value. Zero means success, and the finally block reports any other
         // value to the platform as a failed placeholder transfer.
         int statusCode = 0;
         try
         {
            // A duplicate request does no work of its own. It blocks until the primary request
            // calls CompleteRequest and then returns that request's status, so both callers see
            // the same outcome.
            if (!isPrimary)
            {
               // Hydration request for the same file is being handled. Tell the caller how the other operation completed.
               requestInfo.WaitOne();
               statusCode = (int)requestInfo.CompletionStatus;
               return;
            }

            // While the folder monitor is off, the request fails with a network-unavailable status
            // rather than being left unanswered. The finally block sends that status back.
            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               statusCode = CfapiStatus.STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE;
               return;
            }

            using DisposeBag disposeBag = new DisposeBag();
            // The platform supplies the path relative to the volume. Joining it to the volume's
            // DOS name gives the absolute path that the sync root check and the dispatcher expect.
            string fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            bool insideSyncRoot = IsInVirtualSyncRoot(fullPath);
            // A path outside the sync roots is only logged here. The request still completes, with
            // an empty placeholder list and no dispatcher call, so the platform gets an answer.
            if (!insideSyncRoot)
            {
               _logger.Log(LogType.Information, "Not fetching placeholders in `{fullPath}` as it is outside the virtual sync roots.", fullPath);
            }

            // Retrieve identity string used to define the scope of the call
            var buf = new byte[(int)callbackInfo.FileIdentityLength];
            // A zero identity length leaves an empty array and skips the copy. Marshal.Copy from a
            // native pointer would otherwise need a valid source.
            if (callbackInfo.FileIdentityLength > 0)
            {
               Marshal.Copy(callbackInfo.FileIdentity, buf, 0, buf.Length);
            }

            var callbackParametersFetchPlaceholders = callbackParameters.FetchPlaceholders;
            // The identity bytes scope the dispatcher's lookup to the item that the platform
            // registered them with.
            var placeholderIdentity = new PlaceholderIdentity(buf);
            CF_OPERATION_INFO opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_PLACEHOLDERS);

            using PlaceholderBuilder placeholderBuilder = new PlaceholderBuilder();
            var getPlaceholdersResponse = insideSyncRoot
               ? _dispatcher.GetPlaceholders(placeholderIdentity, fullPath, callbackParametersFetchPlaceholders.Pattern)
               : new GetPlaceholdersResponse(Array.Empty<PlaceholderMetadata>(), true);
            IReadOnlyCollection<PlaceholderMetadata> placeholders = getPlaceholdersResponse.Placeholders;
            // Each managed placeholder is converted into a native create-info struct. The
            // resulting array's order and length define what is transferred.
            var placeholderCreateInfos = placeholders.Select(placeholder => placeholderBuilder.GenerateNativePlaceholderCreateInfo(placeholder, 0, true)).ToArray();

            IntPtr ptrPlaceHolders = IntPtr.Zero;
            // With no placeholders, the pointer stays zero and a count of zero is sent, which
            // still completes the request. With three placeholders, three struct sizes of
            // contiguous unmanaged memory are allocated and filled.
            if (placeholderCreateInfos.Length > 0)
            {
               int structSize = placeholderCreateInfos.Length * Marshal.SizeOf<CF_PLACEHOLDER_CREATE_INFO>();
               ptrPlaceHolders = Marshal.AllocHGlobal(structSize);
               // The free runs when the bag is disposed at the end of the try block. This happens
               // on return and on exceptions alike, and it comes after CfExecute has consumed the
               // array.
               disposeBag.Add(() => Marshal.FreeHGlobal(ptrPlaceHolders));

               // Write structs back to memory
               ptrPlaceHolders.Write(placeholderCreateInfos, 0, structSize);
            }

            CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAGS flags = 0;

            // The same flag is used twice: here it goes on the transfer, and later on the in-sync
            // update of the directory. This keeps the two operations consistent.
            if (getPlaceholdersResponse.DisableOnDemandPopulation)
            {
               flags |= CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAGS.CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAG_DISABLE_ON_DEMAND_POPULATION;
            }

            // The count passed in comes from the managed collection, which matches the number of
            // structs written to ptrPlaceHolders.
            CF_OPERATION_PARAMETERS opParams = CF_OPERATION_PARAMETERS.Create(CFApiHelpers.MakeTransferPlaceholdersParameters(NTStatus.STATUS_SUCCESS, ptrPlaceHolders, placeholders.Count, flags));

            HRESULT executeResult = _cloudFilterApi.Execute(fullPath, opInfo, ref opParams);
            // A failed transfer is turned into an unsuccessful status. The finally block then
            // sends a second TRANSFER_PLACEHOLDERS that carries only that error code.
            if (executeResult.Failed)
            {
               _logger.Log(LogType.Error, "CfExecute TRANSFER_PLACEHOLDERS failed for {path}: {hresult}", fullPath, executeResult);
               statusCode = CfapiStatus.STATUS_CLOUD_FILE_UNSUCCESSFUL;
               return;
            }

            // The opened placeholder is cast to the concrete type to reach the CFHandle that
            // UpdatePlaceholder needs. The using block closes the handle right after the update.
            using (Placeholder placeholder = (Placeholder)_placeholderFactory.OpenPlaceholder(fullPath))
            {
               var newUsnLastKnown = 0L;
               var flagsUpdate = CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC | CF_UPDATE_FLAGS.CF_UPDATE_FLAG_MARK_IN_SYNC;

               if (getPlaceholdersResponse.DisableOnDemandPopulation)
               {
                  flagsUpdate |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DISABLE_ON_DEMAND_POPULATION;
               }

               // The null and zero arguments mean no metadata, no identity and no file range are
               // changed. Only the update flags act on the directory.
               _cloudFilterApi.UpdatePlaceholder(fullPath, placeholder.CFHandle, IntPtr.Zero, IntPtr.Zero, 0, null, 0, flagsUpdate, ref newUsnLastKnown, IntPtr.Zero);
            }
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            // The exception filter lets the exceptions classed as known programming errors escape
            // the handler. Everything else is logged and turned into a generic unsuccessful
            // status, and the finally block still runs in both cases.
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to the fetch placeholders request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
            statusCode = CfapiStatus.STATUS_CLOUD_FILE_UNSUCCESSFUL;
         }
         finally
         {
            // Nonzero only on the early-exit, failure and exception paths. A successful transfer
            // has already answered the request, so no second answer is sent.
            if (statusCode != 0) // Used NTSTATUS error code values, not HR
            {
               // Builds its own operation info and path because the ones created in the try block
               // are out of scope here. Zero placeholders and zero flags accompany the error code.
               var opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_PLACEHOLDERS);
               var opParams = CF_OPERATION_PARAMETERS.Create(CFApiHelpers.MakeTransferPlaceholdersParameters(unchecked((NTStatus)statusCode), IntPtr.Zero, 0, 0));
               _cloudFilterApi.Execute(callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath), opInfo, ref opParams);
            }

            // Runs on every path, including duplicates and early returns, so that callers waiting
            // on this item are released with the final status.
            _hydrationRequestManager.CompleteRequest(callbackInfo, unchecked((NTStatus)statusCode));
         }
      }

      /// <summary>
      /// Hands the cancellation to the hydration request manager, which tracks the in-flight
      /// request for this callback. The computed path is discarded, and any exception thrown while
      /// building it is caught and logged.
      /// </summary>
      public void OnCancelFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            _ = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            _hydrationRequestManager.CancelRequest(callbackInfo);
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to a OnCancelFetchPlaceholders request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// Streams a file's contents into its placeholder. The dispatcher fills a reusable buffer
      /// chunk by chunk, and each chunk is reported as progress and then passed to CfExecute
      /// TRANSFER_DATA. The final hydration status decides whether an error transfer is reported.
      /// </summary>
      public void OnFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         using DisposeBag commandDisposables = new DisposeBag();

         (bool isPrimary, IReadOnlyRequestInfo requestInfo) = _hydrationRequestManager.StartRequest(callbackInfo);
         // Holds an NTSTATUS value. Zero means success, and any other value makes the finally
         // block report a failed download.
         int statusCode = 0;
         // Computed before the try block so that the finally block, the chunk callback and the
         // error report can all use it.
         string fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);

         try
         {
            // Duplicates wait for the primary request and adopt its completion status. They do not
            // hydrate the file a second time.
            if (!isPrimary)
            {
               // Hydration request for the same file is being handled. Tell the caller how the other operation completed.
               requestInfo.WaitOne();
               statusCode = (int)requestInfo.CompletionStatus;
               return;
            }

            // Taken from the request record that OnCancelFetchData cancels through the same
            // manager. It is passed only to the regular download path.
            CancellationToken cancellationToken = requestInfo.CancellationToken;

            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               statusCode = CfapiStatus.STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE;
               return;
            }

            // Downloads outside the sync roots are refused by throwing. The catch block turns the
            // exception into an unsuccessful status, which is then reported as a failure.
            if (!IsInVirtualSyncRoot(fullPath))
            {
               throw new CloudFileApiException("Attempt to download a file outside of the sync root.", CloudFileApiExceptionType.Unknown);
            }

            PlaceholderHydrationBegin?.Invoke(this, new HydrationEventArgs(fullPath));

            // Retrieve identity string used to define the scope of the call
            var buf = new byte[(int)callbackInfo.FileIdentityLength];
            if (callbackInfo.FileIdentityLength > 0)
            {
               Marshal.Copy(callbackInfo.FileIdentity, buf, 0, buf.Length);
            }

            // Files listed as online-only are hydrated with empty content of the reported size
            // instead of being fetched.
            bool isOnlineOnlyFile = _onlineOnlyFileService.IsOnlineOnlyFile(fullPath.ToFilePath());

            var connectionKey = callbackInfo.ConnectionKey;
            var transferKey = callbackInfo.TransferKey;

            long fileSize = callbackInfo.FileSize;
            // The managed buffer and the unmanaged buffer have the same size, taken from settings.
            // The dispatcher writes into the managed buffer, and each chunk is copied into
            // unmanaged memory for CfExecute.
            var placeholderHydrationBufferSize = _cloudFilterApiCallbacksSettings.GetCFApiTransferBufferSize();
            var buffer = new byte[placeholderHydrationBufferSize];
            var ptrBuffer = Marshal.AllocHGlobal(buffer.Length);
            CF_OPERATION_INFO opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_DATA);
            commandDisposables.Add(() => Marshal.FreeHGlobal(ptrBuffer));

            // Called once per chunk. It reports cumulative progress first and then executes the
            // transfer, and it throws on either failure, which ends the transfer from inside the
            // dispatcher's callback.
            void OnTransferData(TransferData transferResponse)
            {
               long completedBytes = transferResponse.TotalTransferred;
               long totalBytes = transferResponse.TotalToTransfer;
               HRESULT reportResult = _cloudFilterApi.ReportProviderProgress(connectionKey, transferKey, totalBytes, completedBytes);

               if (reportResult.Failed)
               {
                  _logger.Log(LogType.Error, "ReportProviderProgress failed for {path}: {hresult}", fullPath, reportResult);
                  throw new CloudFileApiException($"ReportProviderProgress failed for {fullPath}: {reportResult}", CloudFileApiExceptionType.Unknown);
               }

               // Copies the first Length bytes of the buffer, so every chunk is expected to start
               // at index 0 of the buffer. FileOffset alone places it in the file: for example, a
               // 65536-byte chunk at offset 131072 fills that range of the file.
               Marshal.Copy(buffer, 0, ptrBuffer, transferResponse.Length);

               CF_OPERATION_PARAMETERS opParams = CF_OPERATION_PARAMETERS.Create(CFApiHelpers.MakeTransferData(NTStatus.STATUS_SUCCESS, transferResponse.FileOffset, transferResponse.Length, ptrBuffer));

               HRESULT transferDataResult = _cloudFilterApi.Execute(fullPath, opInfo, ref opParams);

               if (transferDataResult.Failed)
               {
                  _logger.Log(LogType.Error, "CfExecute TRANSFER_DATA failed for {path}: {hresult}", fullPath, transferDataResult);
                  throw new CloudFileApiException($"CfExecute TRANSFER_DATA failed for {fullPath}: {transferDataResult}", (int)transferDataResult, CloudFileApiExceptionType.Unknown);
               }
            }

            HydratePlaceholderStatus status;

            if (isOnlineOnlyFile)
            {
               // No identity and no cancellation token are used on this path. The content is
               // produced locally from the buffer and the file size.
               status = _dispatcher.HydratePlaceholderWithEmptyContent(buffer, fileSize, OnTransferData);
            }
            else
            {
               var placeholderIdentity = new PlaceholderIdentity(buf);
               // The asynchronous hydration is waited on synchronously, so the callback thread
               // stays blocked until the whole file has been transferred or has failed.
               status = _dispatcher.HydratePlaceholderAsync(placeholderIdentity, fullPath,
                           buffer, fileSize,
                           cancellationToken,
                           OnTransferData).GetSynchronousResult();
            }

            // A resized placeholder posts an AccessedFile hint with a content-changed modified
            // notification. Because this status is not Success, ToStatusCode also maps it to
            // unsuccessful, and a download failure is reported.
            if (status == HydratePlaceholderStatus.PlaceholderResized)
            {
               // The file ID and process info are copied into locals because an in parameter
               // cannot be captured by the lambda below.
               var fileId = callbackInfo.FileId;
               var processInfo = GetProcessInfoFromCallbackInfo(callbackInfo);

               // Post a hint on the workspace activity hint queue.
               _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                  new WorkspaceActivityHint(
                    fullPath.ToFileSystemPath(),
                    WorkspaceActivityEventType.AccessedFile,
                    WorkspaceActivitySource.Virtual,
                    false),
                  () => {
                     IModifiedFileSystemNotification notification = _fileSystemNotificationFactory.CreateModifiedFileSystemNotification(fullPath, Path.GetFileName(fullPath), fileId, contentChanged: true, lastModified: null, processInfo: processInfo);
                     NotifyFileSystemChanged(notification);
                  });
            }

            // For example, Cancelled maps to STATUS_CLOUD_FILE_REQUEST_CANCELED, and that code is
            // sent back to the platform and to any waiting duplicates.
            if (status != HydratePlaceholderStatus.Success)
            {
               statusCode = ToStatusCode(status);
            }
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to a OnFetchData request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
            statusCode = CfapiStatus.STATUS_CLOUD_FILE_UNSUCCESSFUL;
         }
         finally
         {
            // Errors from the failure report are swallowed so that CompleteRequest and the
            // Finished event still run afterwards.
            if (statusCode != 0)
            {
               try
               {
                  // Passes the method-level bag, which is disposed only when the method returns,
                  // after this finally block. The unmanaged memory used by the report therefore
                  // stays valid during its CfExecute call.
                  ReportFileDownloadFailure(callbackInfo, commandDisposables, unchecked((NTStatus)statusCode));
               }
               catch (Exception e) when (!e.IsKnownProgrammingException())
               {
               }
            }

            // Releases waiting duplicates with this status, and the Finished event follows for
            // every call.
            _hydrationRequestManager.CompleteRequest(callbackInfo, unchecked((NTStatus)statusCode));
            PlaceholderHydrationFinished?.Invoke(this, new HydrationEventArgs(fullPath));
         }

         // Tells the platform the download failed by executing a TRANSFER_DATA that carries the
         // error code, offset 0 and a 4096-byte buffer. A sync status structure is attached
         // through the operation info.
         void ReportFileDownloadFailure(CF_CALLBACK_INFO callbackInfo, DisposeBag disposeBag, NTStatus errorCode)
         {
            IntPtr ptrBuffer = Marshal.AllocHGlobal(4096);
            disposeBag.Add(() => Marshal.FreeHGlobal(ptrBuffer));

            var syncStatus = new CF_SYNC_STATUS { Code = 0 };
            // The declared structure size covers the fixed struct plus its description length, and
            // the allocation below uses that same total.
            syncStatus.StructSize = (uint)Marshal.SizeOf<CF_SYNC_STATUS>() + syncStatus.DescriptionLength;
            IntPtr ptrSyncStatus = Marshal.AllocHGlobal((int)syncStatus.StructSize);
            disposeBag.Add(() => Marshal.FreeHGlobal(ptrSyncStatus));
            // The structure is copied into unmanaged memory because the operation info refers to
            // it by pointer.
            Marshal.StructureToPtr(syncStatus, ptrSyncStatus, false);

            CF_OPERATION_INFO opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_DATA, ptrSyncStatus);
            CF_OPERATION_PARAMETERS opParams = CF_OPERATION_PARAMETERS.Create(CFApiHelpers.MakeTransferData(errorCode, 0, 4096, ptrBuffer));
            HRESULT result = _cloudFilterApi.Execute(fullPath, opInfo, ref opParams);

            if (result.Failed)
            {
               _logger.Log(LogType.Error, "CfExecute TRANSFER_DATA failure report failed for {path}: {hresult}", fullPath, result);
            }
         }
      }

      /// <summary>
      /// Cancels the in-flight data request through the manager, which cancels the token that
      /// OnFetchData passed to the dispatcher. The computed path is discarded.
      /// </summary>
      public void OnCancelFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            _ = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            _hydrationRequestManager.CancelRequest(callbackInfo);
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to a OnCancelFetchData request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// Records a deletion as a workspace activity hint and a deleted notification. It then
      /// acknowledges the delete with success in the finally block, so the acknowledgement is sent
      /// whether the handler was disabled, succeeded or threw.
      /// </summary>
      public void OnNotifyDelete(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         string fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);

         try
         {
            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               return;
            }

            // Local copies for lambda
            var callbackInfoFileId = callbackInfo.FileId;

            // Null unless the implicit-locking feature flag is on and the callback carries valid
            // process data.
            var processInfo = GetProcessInfoFromCallbackInfo(callbackInfo);

            // Post a hint on the workspace activity hint queue.
            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
               new WorkspaceActivityHint(
                   fullPath.ToFileSystemPath(),
                   WorkspaceActivityEventType.Deleted,
                   WorkspaceActivitySource.Virtual,
                   false),
               () => {
                  // Tagged with the Placeholder source. Only the file name part of the full path
                  // is passed alongside the full path.
                  IDeletedFileSystemNotification notification = _fileSystemNotificationFactory.CreateDeletedFileSystemNotification(fullPath, Path.GetFileName(fullPath), callbackInfoFileId, IFileSystemNotification.NotificationSource.Placeholder, processInfo);
                  NotifyFileSystemChanged(notification);
               });
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyDelete request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
         finally
         {
            // The acknowledgement never depends on the hint or the notification above, so a
            // failure there does not block the deletion.
            CF_OPERATION_INFO opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_ACK_DELETE);
            CF_OPERATION_PARAMETERS opParams = CF_OPERATION_PARAMETERS.Create(new CF_OPERATION_PARAMETERS.ACKDELETE
            {
               CompletionStatus = NTStatus.STATUS_SUCCESS,
               Flags = CF_OPERATION_ACK_DELETE_FLAGS.CF_OPERATION_ACK_DELETE_FLAG_NONE
            });
            HRESULT result = _cloudFilterApi.Execute(fullPath, opInfo, ref opParams);

            if (result.Failed)
            {
               _logger.Log(LogType.Error, "CfExecute ACK_DELETE failed for {path}: {hresult}", fullPath, result);
            }
         }
      }

      /// <summary>
      /// Only builds the full path and discards it. An exception thrown while building it is
      /// logged, and no other action is taken.
      /// </summary>
      public void OnNotifyDeleteCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            _ = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyDeleteCompletion request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// Records that a placeholder was opened. It posts an OpenedFile hint whose notification is
      /// built later, then tells the dispatcher about the open; the dispatcher call happens whether
      /// or not the notification has been raised yet.
      /// </summary>
      public void OnNotifyFileOpenCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               return;
            }

            var fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);

            // Local copies for lambda
            var callbackInfoNormalizedPath = callbackInfo.NormalizedPath;
            var callbackInfoFileId = callbackInfo.FileId;
            var processInfo = GetProcessInfoFromCallbackInfo(callbackInfo);

            // Post a hint on the workspace activity hint queue.
            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
               new WorkspaceActivityHint(
                   fullPath.ToFileSystemPath(),
                   WorkspaceActivityEventType.OpenedFile,
                   WorkspaceActivitySource.Virtual,
                   false),
               () => {
                  // The name is taken from the normalized path, which is the same final component
                  // as the full path.
                  IOpenedFileSystemNotification notification = _fileSystemNotificationFactory.CreateOpenedFileSystemNotification(fullPath, Path.GetFileName(callbackInfoNormalizedPath), callbackInfoFileId, processInfo);
                  NotifyFileSystemChanged(notification);
               });

            _dispatcher.OnFileOpened(fullPath);
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyFileOpenCompletion request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// Records a close with no modification as a hint and a closed notification. There is no
      /// dispatcher call and no acknowledgement.
      /// </summary>
      public void OnNotifyFileCloseCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               return;
            }

            var fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);

            // Local copies for lambda
            var callbackInfoNormalizedPath = callbackInfo.NormalizedPath;
            var callbackInfoFileId = callbackInfo.FileId;
            var processInfo = GetProcessInfoFromCallbackInfo(callbackInfo);

            // Post a hint on the workspace activity hint queue.
            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
               new WorkspaceActivityHint(
                   fullPath.ToFileSystemPath(),
                   WorkspaceActivityEventType.ClosedFileWithoutModifying,
                   WorkspaceActivitySource.Virtual,
                   false),
               () => {
                  IClosedFileSystemNotification notification = _fileSystemNotificationFactory.CreateClosedFileSystemNotification(fullPath, Path.GetFileName(callbackInfoNormalizedPath), callbackInfoFileId, processInfo);
                  NotifyFileSystemChanged(notification);
               });
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyFileCloseCompletion request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// Lets the dispatcher decide whether a rename may proceed, and acknowledges the result in
      /// the finally block. Success lets the rename happen; a refusal is answered with
      /// NOT_SUPPORTED, so the platform blocks the rename.
      /// </summary>
      public void OnNotifyRename(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         // Starts true, so the disabled path and the exception path both acknowledge the rename
         // with success.
         bool isSuccessful = true;
         try
         {
            if (!_folderMonitorController.Enabled)
            {
               _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
               return;
            }

            string oldFullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            // The target path from the rename parameters is joined to the same volume name as the
            // source, so source and target are resolved on one volume.
            string newFullPath = callbackInfo.VolumeDosName.GetFullPath(callbackParameters.Rename.TargetPath);
            isSuccessful = _dispatcher.ShouldMove(oldFullPath, newFullPath);

            if (isSuccessful)
            {
               // Local copies for lambda
               var callbackInfoFileId = callbackInfo.FileId;
               // Unlike the other hints, the move hint uses the Local source.
               var processInfo = GetProcessInfoFromCallbackInfo(callbackInfo);

               // Post a hint on the workspace activity hint queue.
               _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                  new WorkspaceActivityMoveHint(
                     oldFullPath.ToFileSystemPath(),
                     newFullPath.ToFileSystemPath(),
                     WorkspaceActivitySource.Local),
                  () => {
                     // The same file ID is passed for both the new item and the old item, because
                     // a rename keeps the file's identity.
                     IMovedFileSystemNotification notification = _fileSystemNotificationFactory.CreateMovedFileSystemNotification(newFullPath, Path.GetFileName(newFullPath), callbackInfoFileId, oldFullPath, Path.GetFileName(oldFullPath), callbackInfoFileId, IFileSystemNotification.NotificationSource.Placeholder, processInfo);
                     NotifyFileSystemChanged(notification);
                  });
            }
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyRename request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
         finally
         {
            CF_OPERATION_INFO opInfo = callbackInfo.MakeOperationInfo(CF_OPERATION_TYPE.CF_OPERATION_TYPE_ACK_RENAME);
            CF_OPERATION_PARAMETERS opParams = CF_OPERATION_PARAMETERS.Create(new CF_OPERATION_PARAMETERS.ACKRENAME
            {
               CompletionStatus = (NTStatus)(isSuccessful ? 0 : CfapiStatus.STATUS_CLOUD_FILE_NOT_SUPPORTED),
               Flags = 0
            });
            // Recomputed because oldFullPath is scoped to the try block and would not be set if
            // the handler returned early.
            string fullPath = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            HRESULT result = _cloudFilterApi.Execute(fullPath, opInfo, ref opParams);

            if (result.Failed)
            {
               _logger.Log(LogType.Error, "CfExecute ACK_RENAME failed for {path}: {hresult}", fullPath, result);
            }
         }
      }

      /// <summary>
      /// Builds both the destination path and the source path and discards them. Only an exception
      /// thrown while building them has any effect, and that exception is logged.
      /// </summary>
      public void OnNotifyRenameCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         try
         {
            _ = callbackInfo.VolumeDosName.GetFullPath(callbackInfo.NormalizedPath);
            _ = callbackInfo.VolumeDosName.GetFullPath(callbackParameters.RenameCompletion.SourcePath);
         }
         catch (Exception e) when (!e.IsKnownProgrammingException())
         {
            _logger.Log(LogType.Error, null, null, e, "Exception occurred responding to an OnNotifyRenameCompletion request for {VolumeDosName}\\{NormalizedPath}", callbackInfo.VolumeDosName, callbackInfo.NormalizedPath);
         }
      }

      /// <summary>
      /// The enabled state is checked again at raise time because notification lambdas may run
      /// after the handler that posted them has returned.
      /// </summary>
      private void NotifyFileSystemChanged(IFileSystemNotification notification)
      {
         if (!_folderMonitorController.Enabled)
         {
            _logger.Log(LogType.Information, "CFAPI disabled. Skipping {function}", MethodBase.GetCurrentMethod()?.Name ?? "");
            return;
         }

         FileSystemChanged?.Invoke(notification);
      }

      /// <summary>
      /// Converts the string path to the file-system path type used by the sync root lookup.
      /// </summary>
      private bool IsInVirtualSyncRoot(string fullPath)
      {
         return _virtualSyncRootInfo.IsInVirtualSyncRoot(fullPath.ToFileSystemPath());
      }

      /// <summary>
      /// Maps a hydration result to the NTSTATUS code sent to the platform. Only Success gives 0,
      /// GenericError and PlaceholderResized both give unsuccessful, and any unlisted value throws
      /// ArgumentOutOfRangeException.
      /// </summary>
      private static int ToStatusCode(HydratePlaceholderStatus placeholderStatus)
      {
         switch (placeholderStatus)
         {
            case HydratePlaceholderStatus.Success: return 0;
            case HydratePlaceholderStatus.Cancelled: return CfapiStatus.STATUS_CLOUD_FILE_REQUEST_CANCELED;
            case HydratePlaceholderStatus.TimedOut: return CfapiStatus.STATUS_CLOUD_FILE_REQUEST_TIMEOUT;
            case HydratePlaceholderStatus.AccessDenied: return CfapiStatus.STATUS_CLOUD_FILE_ACCESS_DENIED;
            case HydratePlaceholderStatus.NotSupported: return CfapiStatus.STATUS_CLOUD_FILE_NOT_SUPPORTED;
            case HydratePlaceholderStatus.AuthenticationFailed: return CfapiStatus.STATUS_CLOUD_FILE_AUTHENTICATION_FAILED;
            case HydratePlaceholderStatus.NetworkUnreachable: return CfapiStatus.STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE;
            case HydratePlaceholderStatus.OfflineMode: return CfapiStatus.STATUS_CLOUD_FILE_PROVIDER_NOT_RUNNING;
            case HydratePlaceholderStatus.ErrorCannotHydrateTemporaryPlaceholder: return CfapiStatus.STATUS_NOT_A_CLOUD_FILE;
            case HydratePlaceholderStatus.GenericError: return CfapiStatus.STATUS_CLOUD_FILE_UNSUCCESSFUL;
            case HydratePlaceholderStatus.PlaceholderResized: return CfapiStatus.STATUS_CLOUD_FILE_UNSUCCESSFUL;
            case HydratePlaceholderStatus.DiskFull: return CfapiStatus.STATUS_DISK_FULL;
            default: throw new ArgumentOutOfRangeException(nameof(placeholderStatus));
         }
      }

      /// <summary>
      /// Returns the calling process's ID and image path, or null when the feature flag is off, the
      /// pointer is zero or the ID does not fit an int. CallerMemberName puts the handler's name
      /// into the log entries.
      /// </summary>
      private ProcessInfo GetProcessInfoFromCallbackInfo(CF_CALLBACK_INFO callbackInfo, [CallerMemberName] string memberName = "")
      {
         if (!_featureFlags.InventorImplicitLocking)
         {
            return null;
         }

         IntPtr processInfoPtr = callbackInfo.ProcessInfo;

         if (processInfoPtr == IntPtr.Zero)
         {
            _logger.Log(LogType.Error, "ProcessInfo pointer is null for {operation}", memberName);
            return null;
         }

         var processInfo = Marshal.PtrToStructure<CF_PROCESS_INFO>(processInfoPtr);

         // The native process ID is unsigned. A value such as 2147483648 exceeds int.MaxValue
         // (2147483647), so it is rejected before the narrowing cast.
         if (processInfo.ProcessId > int.MaxValue)
         {
            _logger.Log(LogType.Error, "ProcessId {processId} exceeds int.MaxValue for {operation}", processInfo.ProcessId, memberName);
            return null;
         }

         var imagePath = processInfo.ImagePath;
         var processId = (int)processInfo.ProcessId;

         _logger.Log(LogType.Debug, "Caller: {operation}, ProcessId: {processId}, ImagePath: {imagePath}", memberName, processId, imagePath);
         return new ProcessInfo(imagePath, processId);
      }

      /// <summary>
      /// Shuts down the hint dispatcher first, then blocks until the hydration request manager has
      /// shut down.
      /// </summary>
      public void Shutdown()
      {
         _workspaceActivityHintDispatcherHelper.Shutdown();
         _hydrationRequestManager.ShutdownAsync().Wait();
      }

      /// <summary>
      /// Each explicit interface member forwards to the public handler of the same name, passing
      /// the arguments by in reference without copying.
      /// </summary>
      void ICloudFilterApiCallbacks.OnFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnFetchPlaceholders(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnCancelFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnCancelFetchPlaceholders(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnFetchData(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnCancelFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnCancelFetchData(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyDelete(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyDelete(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyDeleteCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyDeleteCompletion(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyFileOpenCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyFileOpenCompletion(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyFileCloseCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyFileCloseCompletion(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyRename(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyRename(in callbackInfo, in callbackParameters);
      }

      void ICloudFilterApiCallbacks.OnNotifyRenameCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters)
      {
         OnNotifyRenameCompletion(in callbackInfo, in callbackParameters);
      }
   }
}
