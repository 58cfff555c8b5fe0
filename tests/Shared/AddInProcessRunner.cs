using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Utils;
using Xunit;
using Empty = JALVIREX.AddIns.Protobufs.Empty;

namespace JALVIREX.Tests.Shared
{
    /// <summary>
    /// Starts an add-in process of the test's output folder as the host starts it (callback pipe, provider
    /// pipe, contract name), waits for its start-up call, hands its pipe to the test, then shuts it down.
    /// </summary>
    internal static class AddInProcessRunner
    {
        public static void Run(string exeName, Action<CallInvoker> useProviderPipe)
        {
            var guid = System.Guid.NewGuid();
            var callbackPipe = $"FOP_CALLBACK_{guid}";
            var fopPipe = $"FOP_PIPE_IFileOperationProvider_{guid}";
            var startupComplete = new ManualResetEventSlim();
            using (var callbackServer = new NamedPipeServer(callbackPipe))
            {
                CoreCallback.BindService(callbackServer.ServiceBinder, new HostCallback(startupComplete));
                callbackServer.Start();
                var process = new ProcessMethods().Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName),
                    $"{callbackPipe} {fopPipe} IFileOperationProvider");
                try
                {
                    Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(60)), "no StartupComplete");
                    var channel = new NamedPipeChannel(".", fopPipe);

                    useProviderPipe(channel);

                    new ProviderProcess.ProviderProcessClient(channel).ShutDown(new Empty());
                    Assert.True(process.WaitForExit(60000), "add-in process did not exit");
                }
                finally
                {
                    if (!process.HasExited)
                        process.Kill();
                }
            }
        }

        private sealed class HostCallback : CoreCallback.CoreCallbackBase
        {
            private readonly ManualResetEventSlim _startupComplete;

            public HostCallback(ManualResetEventSlim startupComplete) => _startupComplete = startupComplete;

            public override Task<Empty> StartupComplete(Empty request, ServerCallContext context)
            {
                _startupComplete.Set();
                return Task.FromResult(new Empty());
            }
        }
    }
}
