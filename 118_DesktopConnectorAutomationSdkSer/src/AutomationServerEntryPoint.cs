/*
 * Exposes an automation service over gRPC by turning each incoming call into one awaited call on
 * an AutomationServerImplementation, then replying with a response message. Start picks a port,
 * writes it to the registry, and hosts this same object as the service on localhost. StopAsync
 * shuts that host down and clears it, so Start must come before any calls and StopAsync ends them.
 * Every handler runs its work through ExecuteAndWrapException. That helper rethrows an
 * RpcException unchanged and turns any other exception into an Internal status, with a shortened
 * stack trace in a trailer. Some handlers first build a validation object from request fields
 * before delegating.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DesktopConnector.Automation.Sdk.Proxies;
using Grpc.Core;

using ServerPort = Grpc.Core.ServerPort;
using ServerCredentials = Grpc.Core.ServerCredentials;

namespace DesktopConnector.Automation.Sdk.Server;

/// <summary>
/// Acts both as the generated gRPC service base, whose virtual handlers it overrides, and as the
/// IAutomationServer that controls hosting. The two roles meet because Start binds this same
/// instance as the service.
/// </summary>
internal sealed class AutomationServerEntryPoint : AutomationService.AutomationServiceBase, IAutomationServer
{
    /// <summary>
    /// Receives every forwarded call. The handlers hold no other state besides the server field, so
    /// all behavior beyond message translation lives in this object.
    /// </summary>
    private readonly AutomationServerImplementation _implementation;

    /// <summary>
    /// The implementation is stored as given, with no null check. A null argument shows up only
    /// when the first handler runs, as a NullReferenceException that ExecuteAndWrapException turns
    /// into an Internal status.
    /// </summary>
    public AutomationServerEntryPoint(AutomationServerImplementation implementation)
    {
        _implementation = implementation;
    }

    /// <summary>
    /// Explicit interface implementation, so a caller must hold the object as IAutomationServer to
    /// start it.
    /// </summary>
    void IAutomationServer.Start()
    {
        // The port is chosen at run time, not fixed, so the registry value written next is the
        // only record of it in this code.
        var port = Melvitia.Common.Utilities.Process.IpcPortAllocator.AllocatePort();
        // Writes the port as a DWORD value named Automation under the Ports key before the server
        // starts listening. Anything reading that value can therefore see the port a moment before
        // connections are accepted on it.
        Melvitia.Common.Utilities.Win32.RegistryUtils.WriteRegistryDWord(
            "Software\\Autodesk\\Melvitia\\Ports",
            "Automation",
            port);

        // Binds this instance as the only service and listens only on localhost at the allocated
        // port, using ServerCredentials.Insecure, which means plain-text transport.
        _server = new Grpc.Core.Server
        {
            Services = { AutomationService.BindService(this) },
            Ports = { new ServerPort("localhost", port, ServerCredentials.Insecure) }
        };
        
        // Returns once the server is listening. Handlers then run on gRPC threads, so several may
        // execute at the same time against the shared _implementation.
        _server.Start();
    }
    
    async Task IAutomationServer.StopAsync()
    {
        // A StopAsync before Start, or a second StopAsync, finds null here and does nothing.
        if (_server is not null)
        {
            // ShutdownAsync lets in-flight calls finish before its task completes, and the
            // continuation does not resume on a captured context.
            await _server
                .ShutdownAsync()
                .ConfigureAwait(continueOnCapturedContext: false);
            // Cleared only after shutdown completes, so a later StopAsync is a no-op and a later
            // Start builds a fresh server.
            _server = null;
        }
    }

    /// <summary>
    /// Handlers pass context.CancellationToken, which gRPC cancels when the client cancels or its
    /// deadline passes, so the implementation can stop early. The request message itself is unused
    /// here.
    /// </summary>
    public override Task<InitializeResponse> Initialize(InitializeRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .InitializeAsync(context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            // Success is signalled by an empty response; any failure reaches the client only as an
            // RpcException status.
            return new InitializeResponse { };
        });
    }

    public override Task<SubscribeProjectResponse> SubscribeProject(SubscribeProjectRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // A validation is built only when the request asks for a check. For example, zero
            // expected paths with WaitForInitialSyncCompletion false gives null. One expected
            // path, or the flag set, gives a validation with the paths copied into a new array.
            var validation = request.ExpectedRelativePaths.Count > 0 ||
                          request.WaitForInitialSyncCompletion
                ? new SubscribeProjectValidation(expectedRelativePaths: request.ExpectedRelativePaths.ToArray(),
                    request.WaitForInitialSyncCompletion)
                : null;
            await _implementation
                .SubscribeProjectAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            return new SubscribeProjectResponse();
        });
    }

    public override Task<WaitForCreateFolderResponse> WaitForCreateFolder(WaitForCreateFolderRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForCreateFolderAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForCreateFolderResponse { };
        });
    }

    public override Task<WaitForCreateFileResponse> WaitForCreateFile(WaitForCreateFileRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForCreateFileAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForCreateFileResponse { };
        });
    }

    public override Task<WaitForFileFilteredFromSyncResponse> WaitForFileFilteredFromSync(
        WaitForFileFilteredFromSyncRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForFileFilteredFromSyncAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForFileFilteredFromSyncResponse();
        });
    }

    public override Task<WaitForImplicitLockResponse> WaitForImplicitLock(WaitForImplicitLockRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForImplicitLockAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForImplicitLockResponse();
        });
    }

    public override Task<DeleteFolderFromServerResponse> DeleteFolderFromServer(DeleteFolderFromServerRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .DeleteFolderFromServerAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new DeleteFolderFromServerResponse();
        });
    }

    public override Task<WaitForDragDropResponse> WaitForDragDrop(WaitForDragDropRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForDragDropAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForDragDropResponse { };
        });
    }

    public override Task<WaitForRenameFolderResponse> WaitForRenameFolder(WaitForRenameFolderRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForRenameFolderAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForRenameFolderResponse { };
        });
    }

    public override Task<WaitForDeleteFolderResponse> WaitForDeleteFolder(WaitForDeleteFolderRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForDeleteFolderAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForDeleteFolderResponse { };
        });
    }

    public override Task<WaitForDeleteFileResponse> WaitForDeleteFile(WaitForDeleteFileRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Always built, even when ValidateLocalFileDeleted is false, so the implementation
            // receives the flag either way.
            var validation =
                new WaitForDeleteFileValidation(validateLocalFileDeleted: request.ValidateLocalFileDeleted);
            await _implementation
                .WaitForDeleteFileAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForDeleteFileResponse { };
        });
    }

    public override Task<WaitForMoveFileResponse> WaitForMoveFile(WaitForMoveFileRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Pairs the request's expected sync status with the request itself; the folder variant
            // below does the same.
            var validation =
                new WaitForMoveFileValidation(expectedSyncStatus: request.ExpectedSyncStatus);
            await _implementation
                .WaitForMoveFileAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForMoveFileResponse { };
        });
    }

    public override Task<WaitForMoveFolderResponse> WaitForMoveFolder(WaitForMoveFolderRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            var validation =
                new WaitForMoveFolderValidation(expectedSyncStatus: request.ExpectedSyncStatus);
            await _implementation
                .WaitForMoveFolderAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForMoveFolderResponse { };
        });
    }

    public override Task<GetFeatureFlagsResponse> GetFeatureFlags(GetFeatureFlagsRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            var response = new GetFeatureFlagsResponse();
            var flags = await _implementation
                .GetFeatureFlagsAsync(context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Copies each flag into the response's map field. Assigning through the indexer means
            // a repeated key keeps its last value instead of throwing.
            foreach (var flagPair in flags.Flags)
            {
                response.FeatureFlags[flagPair.Key] = flagPair.Value;
            }

            return response;
        });
    }

    public override Task<SetFolderMonitorEnablementResponse> SetFolderMonitorEnablement(
        SetFolderMonitorEnablementRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .SetFolderMonitorEnablementAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new SetFolderMonitorEnablementResponse();
        });
    }

    public override Task<EnsureNoJobsResponse> EnsureNoJobs(EnsureNoJobsRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .EnsureNoJobsAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new EnsureNoJobsResponse();
        });
    }

    public override Task<ScanForLocalChangesResponse> ScanForLocalChanges(ScanForLocalChangesRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Repeated request fields are copied with ToArray, so the validation holds its own
            // arrays rather than the message's collections.
            var validation = new ScanForLocalChangesValidation(
                validationOption: request.ValidationOption,
                expectedMissingFilesOrFolders: request.ExpectedMissingFilesOrFolders.ToArray(),
                excludedFiles: request.ExcludedFiles.ToArray());

            // Unlike most handlers, the implementation builds this response message itself, and it
            // is returned unchanged.
            return await _implementation
                .ScanForLocalChangesAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        });
    }

    public override Task<FixScannedLocalChangesResponse> FixScannedLocalChanges(
        FixScannedLocalChangesRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .FixScannedLocalChangesAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new FixScannedLocalChangesResponse();
        });
    }

    public override Task<ValidateLocalSyncStatusResponse> ValidateLocalSyncStatus(
        ValidateLocalSyncStatusRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .ValidateLocalSyncStatusAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new ValidateLocalSyncStatusResponse();
        });
    }

    public override Task<WaitForUpdateFileResponse> WaitForUpdateFile(WaitForUpdateFileRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Built unconditionally from ValidateBytesNotTransferred, whether it is true or false.
            var validation =
                new WaitForUpdateValidation(validateBytesNotTransferred: request.ValidateBytesNotTransferred);

            await _implementation
                .WaitForUpdateFileAsync(request, validation, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForUpdateFileResponse { };
        });
    }

    public override Task<CreateOrUpdateFileOnServerResponse> CreateOrUpdateFileOnServer(
        CreateOrUpdateFileOnServerRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .CreateOrUpdateFileOnServerAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            return new CreateOrUpdateFileOnServerResponse();
        });
    }

    public override Task<Proxies.PauseDriveResponse> PauseDrive(Proxies.PauseDriveRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .PauseDriveAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Qualified with Proxies because a PauseDrive request and response type of the same
            // name may also be in scope; the unpause handler below uses the same qualified request
            // type.
            return new Proxies.PauseDriveResponse();
        });
    }

    public override Task<UnPauseDriveResponse> UnPauseDrive(UnPauseDriveRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // The implementation's unpause method takes a PauseDriveRequest. Only DriveId is
            // copied from the unpause request into a new one; no other field is carried over.
            var driveRequest = new Proxies.PauseDriveRequest { DriveId = request.DriveId };
            
            await _implementation
                .UnPauseDriveAsync(driveRequest, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            return new UnPauseDriveResponse();
        });
    }

    public override Task<WaitForSyncChangesCalculatedResponse> WaitForSyncChangesCalculated(
        WaitForSyncChangesCalculatedRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Takes no request data, only the cancellation token, as do the automatic-scan waits
            // below.
            await _implementation
                .WaitForSyncChangesCalculatedAsync(context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            
            return new WaitForSyncChangesCalculatedResponse();
        });
    }

    public override Task<WaitForAutomaticScansResponse> WaitForAutomaticScans(WaitForAutomaticScansRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation.WaitForAutomaticScansAsync(context.CancellationToken).ConfigureAwait(false);
            return new WaitForAutomaticScansResponse();
        });
    }

    public override Task<FileConflictResponse> VerifyAndResolveConflict(FileConflictRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .VerifyAndResolveConflictAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            
            return new FileConflictResponse();
        });
    }

    public override Task<StartPerformanceTraceResponse> StartPerformanceTrace(StartPerformanceTraceRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Only TestName is read from the request and passed with the cancellation token.
            await _implementation.StartPerformanceTraceAsync(request.TestName, context.CancellationToken)
                .ConfigureAwait(false);
            return new StartPerformanceTraceResponse();
        });
    }

    public override Task<EndPerformanceTraceResponse> EndPerformanceTrace(EndPerformanceTraceRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Receives the test name only, with no cancellation token, so client cancellation is
            // not passed into this call.
            await _implementation.EndPerformanceTraceAsync(request.TestName).ConfigureAwait(false);
            return new EndPerformanceTraceResponse();
        });
    }

    public override Task<WaitForFileDehydratedResponse> WaitForFileDehydrated(WaitForFileDehydratedRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForFileDehydratedAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForFileDehydratedResponse();
        });
    }

    public override Task<WaitForAutomaticScanStartedResponse> WaitForAutomaticScanStarted(
        WaitForAutomaticScanStartedRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // A positive TimeoutSeconds becomes a TimeSpan, so 30 gives 30 seconds. Zero, the
            // protobuf default for an unset field, or any value below zero gives null, and the
            // implementation decides what no timeout means.
            TimeSpan? timeout = request.TimeoutSeconds > 0 
                ? TimeSpan.FromSeconds(request.TimeoutSeconds) 
                : null;
            
            await _implementation
                .WaitForAutomaticScanStartedAsync(timeout, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForAutomaticScanStartedResponse();
        });
    }

    public override Task<WaitForAutomaticScanCompletedResponse> WaitForAutomaticScanCompleted(
        WaitForAutomaticScanCompletedRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            await _implementation
                .WaitForAutomaticScanCompletedAsync(context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new WaitForAutomaticScanCompletedResponse();
        });
    }

    public override Task<IsScanNeededResponse> IsScanNeeded(
        IsScanNeededRequest request, ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // The boolean from the implementation is the one value copied back into the response.
            bool isScanNeeded = await _implementation
                .IsScanNeededAsync(context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return new IsScanNeededResponse { IsScanNeeded = isScanNeeded };
        });
    }

    public override Task<SubscribeCWProjectsResponse> SubscribeCWProjects(SubscribeCWProjectsRequest request,
        ServerCallContext context)
    {
        return ExecuteAndWrapException(async () =>
        {
            // Forwards the whole request; the response carries no data.
            await _implementation
                .SubscribeCWProjectsAsync(request, context.CancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            return new SubscribeCWProjectsResponse();
        });
    }
    /// <summary>
    /// Wraps every handler body. Awaiting inside the try is what lets exceptions thrown
    /// asynchronously by func be caught here, not only ones thrown before its first await.
    /// </summary>
    private static async Task<T> ExecuteAndWrapException<T>(Func<Task<T>> func)
    {
        try
        {
            // The result is returned as produced, with no change on success.
            return await func().ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (RpcException)
        {
            // pass rpc exceptions through unchanged.
            throw;
        }
        catch (Exception ex)
        {
            // Transmit a truncated stack trace via a metadata trailer
            var trailerDictionary = new Metadata
            {
                { "automation-error-stack", ex.StackTrace?.Substring(0, Math.Min(500, ex.StackTrace?.Length ?? 0)) ?? "No stack trace available" }
            };

            // The exception message becomes the status detail, and the trailer carries the stack
            // excerpt. A 1200-character stack trace is cut to its first 500 characters, a
            // 300-character one is sent whole, and a null trace sends the fallback text. An
            // OperationCanceledException is not singled out here, so it also becomes Internal.
            throw new RpcException(new Status(StatusCode.Internal, ex.Message), trailerDictionary);
        }
    }

    /// <summary>
    /// Set by Start and cleared by StopAsync. It is null whenever no server is hosted.
    /// </summary>
    private Grpc.Core.Server _server;
}
