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
using Guid = System.Guid;

namespace JALVIREX.AddInProcess.FeatureCAM.Tests
{
    public class AddInProcessTests
    {
        /// <summary>
        /// The FeatureCAM add-in process, started as the host starts it, lists a project's toolpath file on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheToolpathOfAProject()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fcm-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var project = Path.Combine(dir, "part.fcm");
            File.WriteAllText(project, "project");
            File.WriteAllText(Path.Combine(dir, "part.fmp"), "toolpath");

            var guid = Guid.NewGuid();
            var callbackPipe = $"FOP_CALLBACK_{guid}";
            var fopPipe = $"FOP_PIPE_IFileOperationProvider_{guid}";
            var startupComplete = new ManualResetEventSlim();
            try
            {
                using (var callbackServer = new NamedPipeServer(callbackPipe))
                {
                    CoreCallback.BindService(callbackServer.ServiceBinder, new HostCallback(startupComplete));
                    callbackServer.Start();
                    var process = new ProcessMethods().Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JALVIREX.AddInProcess.FeatureCAM.exe"),
                        $"{callbackPipe} {fopPipe} IFileOperationProvider");
                    try
                    {
                        Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(60)), "no StartupComplete");
                        var channel = new NamedPipeChannel(".", fopPipe);

                        var result = new FileReferenceService.FileReferenceServiceClient(channel)
                            .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = project } });

                        Assert.Equal(new[] { "TOOLPATH" }, result.References.Select(r => r.RefId));
                        Assert.Equal(Path.Combine(dir, "part.fmp"), result.References[0].Path);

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
