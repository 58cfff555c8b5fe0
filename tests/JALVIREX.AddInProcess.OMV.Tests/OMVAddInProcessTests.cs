using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Utils;
using Xunit;
using Empty = JALVIREX.AddIns.Protobufs.Empty;

namespace JALVIREX.AddInProcess.OMV.Tests
{
    public class OMVAddInProcessTests
    {
        /// <summary>
        /// The OMV add-in process, started as the host starts it, answers a reference request on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheReferencesOfAnOmvFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "omv-process-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "part.stl"), "solid");
            var omv = Path.Combine(dir, "job.omv");
            File.WriteAllLines(omv, new[] { "CADFILENAME part.stl" });

            var guid = System.Guid.NewGuid();
            var callbackPipe = $"FOP_CALLBACK_{guid}";
            var fopPipe = $"FOP_PIPE_IFileOperationProvider_{guid}";
            var startupComplete = new ManualResetEventSlim();
            try
            {
                using (var callbackServer = new NamedPipeServer(callbackPipe))
                {
                    CoreCallback.BindService(callbackServer.ServiceBinder, new HostCallback(startupComplete));
                    callbackServer.Start();
                    var process = new ProcessMethods().Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JALVIREX.AddInProcess.OMV.exe"),
                        $"{callbackPipe} {fopPipe} IFileOperationProvider");
                    try
                    {
                        Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(60)), "no StartupComplete");
                        var channel = new NamedPipeChannel(".", fopPipe);

                        var result = new FileReferenceService.FileReferenceServiceClient(channel)
                            .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = omv } });

                        Assert.Equal(new[] { "CADFILENAME" }, result.References.Select(r => r.RefId));
                        Assert.Equal(Path.Combine(dir, "part.stl"), result.References[0].Path);

                        new ProviderProcess.ProviderProcessClient(channel).ShutDown(new Empty());
                        Assert.True(process.WaitForExit(20000), "add-in process did not exit");
                    }
                    finally
                    {
                        if (!process.HasExited)
                            process.Kill();
                    }
                }
            }
            finally
            {
                Directory.Delete(dir, true);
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
