using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.FileService;
using ResponseFactory = Melvitia.API.Internal.Proxies.FileService.ResponseFactory;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.API.Internal.Tests
{
    public class FileServiceTests : IDisposable
    {
        /// <summary>An engine service with no drives, jobs or incidents: every call returns the default value.</summary>
        public class EmptyEngineService : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }

        private sealed class DirectoryRequest : IGetDirectoryInfoRequest
        {
            public string RootFolderPath { get; set; }
            public bool Recursive { get; set; }
        }

        private readonly string _root = Path.Combine(Path.GetTempPath(), "api-internal-" + Guid.NewGuid().ToString("N"));

        public FileServiceTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "sub"));
            File.WriteAllText(Path.Combine(_root, "a.txt"), "hello");
            File.WriteAllText(Path.Combine(_root, "sub", "b.txt"), "hi");
        }

        public void Dispose() => Directory.Delete(_root, true);

        private static IGetDirectoryInfo CreateService() => CreateProvider().GetRequiredService<IGetDirectoryInfo>();

        private static IServiceProvider CreateProvider()
        {
            var services = new ServiceCollection()
                .AddInternalApiBusinessLogic()
                .AddSingleton<IResponseFactory, ResponseFactory>()
                .AddSingleton(DispatchProxy.Create<IDriveSelector, EmptyEngineService>())
                .AddSingleton(DispatchProxy.Create<IJobProcessor, EmptyEngineService>())
                .AddSingleton(DispatchProxy.Create<IAttentionManager, EmptyEngineService>())
                .AddSingleton(DispatchProxy.Create<IJobProcessorController, EmptyEngineService>());
            return services.BuildServiceProvider();
        }

        [Fact]
        public async Task Directory_info_reports_each_file_outside_every_drive_as_unmanaged()
        {
            var response = await CreateService().ExecuteAsync(new DirectoryRequest { RootFolderPath = _root, Recursive = false });

            var result = Assert.Single(response.Results);
            Assert.Equal(Path.Combine(_root, "a.txt"), result.FilePath);
            Assert.Equal(FileStatus.Unmanaged, result.Info.Status);
            Assert.Equal("a.txt", result.Info.OperatingSystemInfo.Name);
            Assert.Equal(5, result.Info.OperatingSystemInfo.FileSize);
            Assert.Null(result.Info.SyncStatus);
        }

        [Fact]
        public async Task Recursive_request_includes_files_of_subfolders()
        {
            var response = await CreateService().ExecuteAsync(new DirectoryRequest { RootFolderPath = _root, Recursive = true });

            Assert.Equal(new[] { "a.txt", "b.txt" }, response.Results.Select(r => r.Info.OperatingSystemInfo.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task Missing_folder_gives_an_empty_result()
        {
            var response = await CreateService().ExecuteAsync(new DirectoryRequest { RootFolderPath = Path.Combine(_root, "none") });

            Assert.Empty(response.Results);
        }

        private sealed class FileRequest : IGetFileInfoRequest
        {
            public string FilePath { get; set; }
        }

        [Theory]
        [InlineData("", "Invalid file path")]
        [InlineData("missing.txt", "File does not exist")]
        public async Task File_info_of_a_blank_or_missing_path_is_inaccessible(string name, string message)
        {
            var service = CreateProvider().GetRequiredService<IGetFileInfo>();

            var response = await service.ExecuteAsync(new FileRequest { FilePath = name.Length == 0 ? name : Path.Combine(_root, name) });

            Assert.Equal(FileStatus.Inaccessible, response.Status);
            Assert.Equal(message, response.ErrorMessage);
            Assert.Null(response.OperatingSystemInfo);
        }
    }
}
