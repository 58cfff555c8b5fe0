using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Utils;
using Xunit;
using Empty = JALVIREX.AddIns.Protobufs.Empty;
using Guid = System.Guid;

namespace JALVIREX.AddInProcess.Common.Tests
{
    public class AddInChildProcessTests
    {
        /// <summary>
        /// An add-in executable laid out as the host expects (AddInProcess\&lt;Name&gt;\...exe under the
        /// host's folder) is started from its Windows-style relative path, reports its start-up on the
        /// callback pipe, answers on its own pipe, and exits when the host asks it to shut down.
        /// </summary>
        [Fact]
        public async Task AddInExecutableStartsAnswersAndExitsOnShutDown()
        {
            var root = Path.Combine(Path.GetTempPath(), "addin-host-" + Guid.NewGuid().ToString("N"));
            var addInFolder = Path.Combine(root, "AddInProcess", "VRED");
            Directory.CreateDirectory(addInFolder);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(addInFolder, Path.GetFileName(file)));
            }

            var guid = Guid.NewGuid();
            var callbackPipe = $"FOP_CALLBACK_{guid}";
            var fopPipe = $"FOP_PIPE_IFileOperationProviderConfiguration_{guid}";
            var startupComplete = new ManualResetEventSlim();
            try
            {
                using (var callbackServer = new NamedPipeServer(callbackPipe))
                {
                    CoreCallback.BindService(callbackServer.ServiceBinder, new HostCallback(startupComplete));
                    callbackServer.Start();

                    var process = new ProcessMethods().Start(Path.Combine(root, @"AddInProcess\VRED\JALVIREX.AddInProcess.VRED.exe"),
                        $"{callbackPipe} {fopPipe} IFileOperationProviderConfiguration");
                    try
                    {
                        Assert.True(startupComplete.Wait(TimeSpan.FromSeconds(60)), "no StartupComplete");

                        var channel = new NamedPipeChannel(".", fopPipe);
                        var configuration = new FileOperationProviderConfiguration.FileOperationProviderConfigurationClient(channel);
                        Assert.Equal("7fb67551-ed82-4479-ad7c-7dec3aff9e53", new System.Guid(configuration.UniqueId(new Empty()).Value).ToString());

                        new ProviderProcess.ProviderProcessClient(channel).ShutDown(new Empty());
                        Assert.True(process.WaitForExit(20000), "add-in process did not exit");
                    }
                    finally
                    {
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                    }
                }
            }
            finally
            {
                Directory.Delete(root, true);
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
