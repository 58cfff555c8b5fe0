using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.PowerInspect.Tests
{
    public class PowerInspectReferencesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "powerinspect-" + Guid.NewGuid().ToString("N"));

        public PowerInspectReferencesTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        private sealed class FileReferenceIn : IFileReferenceIn
        {
            public FileReferenceIn(string refId, string path) { RefId = refId; Path = path; }
            public string RefId { get; }
            public string Path { get; }
            public Guid? ProviderId => null;
        }

        /// <summary>The reference service as the add-in process builds it.</summary>
        private static IFileReferenceService ReferenceService()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.PowerInspect").GetType("JALVIREX.AddInProcess.PowerInspect.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            var services = (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProvider" } });
            return services.GetRequiredService<IFileOperationProvider>().FileReferenceService;
        }

        private string WriteProject()
        {
            var part = Path.Combine(_dir, "part.igs");
            File.WriteAllText(part, "");
            var project = Path.Combine(_dir, "check.pwi");
            File.WriteAllText(project, "inspection\ncad1\t" + part + "\n");
            return project;
        }

        [Fact]
        public void GetReferences_Project_ListsItsLinkedFiles()
        {
            var project = WriteProject();

            var result = ReferenceService().GetReferences(new SourceFile(project), new Dictionary<string, string>());

            Assert.Null(result.Exception);
            var reference = Assert.Single(result.References);
            Assert.Equal("cad1", reference.RefId);
            Assert.Equal(Path.Combine(_dir, "part.igs"), reference.Path);
        }

        [Fact]
        public void UpdateReferences_UnknownId_IsMarkedFailed()
        {
            var project = WriteProject();

            var result = ReferenceService().UpdateReferences(new SourceFile(project), new[] { new FileReferenceIn("cad9", "/elsewhere/part.igs") }, new Dictionary<string, string>());

            Assert.Null(result.Exception);
            Assert.Equal(FileState.Failed, Assert.Single(result.UpdatedReferences).Status);
        }
    }
}
