/*
 * Represents one add-in executable registered for one contract type and turns it into a live
 * out-of-process provider when activated. Activate first starts a named-pipe callback server. It
 * then launches the executable with the pipe names and requested contract name as arguments, and
 * blocks until the child signals startup through the callback, exits, or times out. Finally it
 * opens a gRPC channel over the provider pipe to build the client object. Cleanup of the callback
 * server is tied to the AddInProcess ShutdownCompleted event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Autodesk.Common.IO;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Contracts.DotNetSystem;
using gRPCDotNetNamedPipes.Contracts;
using Grpc.Core;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.gRPC.AddIn
{
    [DebuggerDisplay("{" + nameof(Name) + "}")]
    internal sealed class AddInToken : IAddInToken
    {
        private IAddInInfo _info;
        private Type _type;
        private FolderRelativePath _rootFolderPath;
        private IProcessMethods _processMethods;
        private IProcessParenter _processParenter;
        private IGRPCDotNetNamedPipesFactory _namedPipesFactory;
        private ICoreServiceFactory _coreServiceFactory;
        private IFOSCoreFactory _jalvirexCoreFactory;

        public AddInToken(IAddInInfo info, Type type, FolderRelativePath rootFolderPath, IProcessMethods processMethods, IProcessParenter processParenter, IGRPCDotNetNamedPipesFactory namedPipesFactory, ICoreServiceFactory coreServiceFactory, IFOSCoreFactory jalvirexCoreFactory)
        {
            _info = info;
            _type = type;
            _rootFolderPath = rootFolderPath;
            _processMethods = processMethods;
            _processParenter = processParenter;
            _namedPipesFactory = namedPipesFactory;
            _coreServiceFactory = coreServiceFactory;
            _jalvirexCoreFactory = jalvirexCoreFactory;
        }

        public string UniqueId => _info.UniqueId;
        public string Name => _info.Name;

        public T Activate<T>(IAddInProcess process)
        {
            // The cast requires the AddInProcess implementation. An object that already holds a
            // system process is rejected, so one AddInProcess is not activated twice.
            AddInProcess addInProcess = (AddInProcess)(process ?? throw new ArgumentNullException(nameof(process)));
            if (addInProcess.Process != null)
            {
                throw new InvalidOperationException($"The process is already activated for this token. ProcessId: {addInProcess.ProcessId}");
            }

            // A fresh GUID keeps both pipe names unique per activation. For example, a token
            // registered for IFileOperationProvider gets FOP_PIPE_IFileOperationProvider_ plus the
            // GUID, using the token's type rather than T.
            Guid guid = Guid.NewGuid();
            string callbackPipeName = $"FOP_CALLBACK_{guid}";
            string fopPipeName = $"FOP_PIPE_{_type.Name}_{guid}";

            (ICoreCallback coreCallback, ICallbackBinder callbackBinder) = CreateAndStartCoreCallbackService(callbackPipeName, addInProcess);

            Type activatedType = typeof(T);
            string activatedTypeName = activatedType.Name;
            // The callback server must already be listening here because the child reports startup
            // through it. The provider channel is opened only after startup has been signalled.
            addInProcess.Process = StartSystemProcessAndWaitForStartup(addInProcess, callbackPipeName, fopPipeName, activatedTypeName, coreCallback);

            CallInvoker callInvoker = _namedPipesFactory.CreateNamedPipeChannel(fopPipeName);
            addInProcess.ProviderProcess = _coreServiceFactory.CreateProviderProcess(callInvoker);

            if (activatedType == typeof(IFileOperationProvider))
            {
                return (T)_coreServiceFactory.CreateFileOperationProvider(callInvoker, callbackBinder);
            }
            if (activatedType == typeof(IFileOperationProviderConfiguration))
            {
                return (T)_coreServiceFactory.CreateFileOperationProviderConfiguration(callInvoker);
            }

            // Only the two contract types checked above are supported as T.
            throw new InvalidOperationException("Unknown type: " + typeof(T).FullName);
        }

        private (ICoreCallback coreCallback, ICallbackBinder callbackBinder) CreateAndStartCoreCallbackService(string callbackPipeName, IAddInProcess addInProcess)
        {
            ICoreCallback coreCallback = _jalvirexCoreFactory.CreateCoreCallback();
            INamedPipeServer callbackServer = _namedPipesFactory.CreateNamedPipeServer(callbackPipeName);

            // The handler removes itself before disposing, so one shutdown event disposes the
            // callback and server once.
            addInProcess.ShutdownCompleted += DisposeCoreCallbackService;
            ICallbackBinder callbackBinder = _coreServiceFactory.CreateCallbackBinder(callbackServer.ServiceBinder);
            // Binding happens before Start so the callback service is in place before the server
            // accepts calls.
            callbackBinder.BindCoreCallback(coreCallback);
            callbackServer.Start();
            return (coreCallback, callbackBinder);

            void DisposeCoreCallbackService()
            {
                addInProcess.ShutdownCompleted -= DisposeCoreCallbackService;
                coreCallback.Dispose();
                callbackServer.Dispose();
            }
        }

        private IProcess StartSystemProcessAndWaitForStartup(AddInProcess addInProcess, string callbackPipeName, string fopPipeName, string activatedTypeName, ICoreCallback coreCallback)
        {
            IProcess process = StartSystemProcess(_info, _rootFolderPath, _processMethods, _processParenter, callbackPipeName, fopPipeName, activatedTypeName);
            CancellationTokenSource processExitedCancellationTokenSource = new CancellationTokenSource();
            // Exit events are enabled and hooked before HasExited is checked. An exit between
            // launch and the check is therefore caught either by the check or by cancelling the
            // token the wait listens on.
            process.EnableRaisingEvents = true;
            process.Exited += OnProcessExit;
            try
            {
                if (process.HasExited)
                {
                    throw new InvalidOperationException($"{nameof(AddInProcess)} exited prematurely unexpectedly during token activation: {_info.Name}");
                }
                // Stored before waiting, so the AddInProcess already holds the process when
                // WaitForProcessStartup calls Shutdown on failure.
                addInProcess.Process = process;
                if (!WaitForProcessStartup(addInProcess, coreCallback, processExitedCancellationTokenSource.Token))
                {
                    string processName = System.IO.Path.GetFileName(_info.ExeRelativePath);
                    throw new InvalidOperationException($"Process {processName} did not successfully complete startup within the timeout of {addInProcess.StartupTimeout}.");
                }
            }
            finally
            {
                // Unhooked on both success and throw, so later exits no longer touch the
                // cancellation source.
                process.Exited -= OnProcessExit;
            }

            return process;

            void OnProcessExit(object sender, EventArgs e) =>
                processExitedCancellationTokenSource.Cancel();
        }

        private static bool WaitForProcessStartup(AddInProcess addInProcess, ICoreCallback coreCallback, CancellationToken ct)
        {
            WaitHandle startupCompleteWaitHandle = coreCallback.GetWaitHandleForStartupComplete();
            WaitHandle processExitedWaitHandle = ct.WaitHandle;
            // WaitAny returns 0 when startup completes, 1 when the exit token is cancelled, and
            // WaitHandle.WaitTimeout when the timeout passes. If both handles are signalled it
            // returns the lowest index, 0, so startup wins. Any non-zero result shuts the add-in
            // process down and reports failure.
            int waitHandleIndex = WaitHandle.WaitAny(new WaitHandle[] { startupCompleteWaitHandle, processExitedWaitHandle }, addInProcess.StartupTimeout);
            if (waitHandleIndex != 0)
            {
                addInProcess.Shutdown();
                return false;
            }
            return true;
        }

        private static IProcess StartSystemProcess(IAddInInfo info, FolderRelativePath rootFolderPath, IProcessMethods processMethods, IProcessParenter processParenter, string callbackPipeName, string fopPipeName, string activatedTypeName)
        {
            string exePath = System.IO.Path.Combine(rootFolderPath, info.ExeRelativePath);
            // Arguments are joined with spaces and no quoting; each piece is a prefix plus a GUID
            // or a type name. Example: FOP_CALLBACK_<guid> FOP_PIPE_IFileOperationProvider_<guid>
            // IFileOperationProvider.
            string args = string.Join(" ", new string[] { callbackPipeName, fopPipeName, activatedTypeName });

            // A null result from Start becomes an exception naming the full command line.
            IProcess process = processMethods.Start(exePath, args) ??
                throw new InvalidOperationException("Could not start process: " + exePath + " " + args);
            processParenter.AddChildProcess(process);

            return process;
        }
    }
}
