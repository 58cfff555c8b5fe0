using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Utils;
using MaxFileUtilities;
using MaxFileUtilities.DataModel;
using Xunit;
using Empty = JALVIREX.AddIns.Protobufs.Empty;
using Guid = System.Guid;

namespace JALVIREX.AddInProcess._3dsMax.Tests
{
    public class AddInProcessTests
    {
        /// <summary>
        /// The 3ds Max add-in process, started as the host starts it, lists a scene's texture on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheReferencesOfAScene()
        {
            // The provider compares lowercased paths, so the folder is named in lower case.
            var dir = Path.Combine(Path.GetTempPath(), "max-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "tex.png"), "png");
            var scene = Path.Combine(dir, "scene.max");
            MaxFileInterface.UpdateExternalDependencies(scene, new[] { new ExternalDependency { assetId = Guid.NewGuid(), assetType = "Bitmap", fileName = "tex.png" } });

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
                    var process = new ProcessMethods().Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JALVIREX.AddInProcess.3dsMax.exe"),
                        $"{callbackPipe} {fopPipe} IFileOperationProvider");
                    try
                    {
                        Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(60)), "no StartupComplete");
                        var channel = new NamedPipeChannel(".", fopPipe);

                        var result = new FileReferenceService.FileReferenceServiceClient(channel)
                            .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = scene } });

                        Assert.Equal(new[] { Path.Combine(dir, "tex.png") }, result.References.Select(r => r.Path));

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
