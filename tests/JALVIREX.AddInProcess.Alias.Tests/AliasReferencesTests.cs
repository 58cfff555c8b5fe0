using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.Alias.Tests
{
    public class AliasReferencesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alias-" + Guid.NewGuid().ToString("N"));

        public AliasReferencesTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class ReferenceIn : IFileReferenceIn
        {
            public ReferenceIn(string refId, string path) { RefId = refId; Path = path; }
            public string RefId { get; }
            public string Path { get; }
            public Guid? ProviderId => null;
        }

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        /// <summary>The reference service as the add-in process builds it.</summary>
        private static IFileReferenceService ReferenceService()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.Alias").GetType("JALVIREX.AddInProcess.Alias.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            var services = (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProvider" } });
            return services.GetRequiredService<IFileOperationProvider>().FileReferenceService;
        }

        [Fact]
        public void GetReferences_WireFile_ListsItsLinkedFiles()
        {
            var linked = Path.Combine(_dir, "wheel.wire");
            File.WriteAllText(linked, "");
            var wire = Path.Combine(_dir, "car.wire");
            File.WriteAllText(wire, "car\nw1\t" + linked + "\n");

            var result = ReferenceService().GetReferences(new SourceFile(wire), new Dictionary<string, string>());

            Assert.Null(result.Exception);
            var reference = Assert.Single(result.References);
            Assert.Equal("w1", reference.RefId);
            Assert.Equal(linked, reference.Path);
        }

        [Fact]
        public void UpdateReferences_RepathsTheLinkAndReportsItUpdated()
        {
            var wire = Path.Combine(_dir, "car.wire");
            File.WriteAllText(wire, "car\nw1\t" + Path.Combine(_dir, "old.wire") + "\n");
            var moved = Path.Combine(_dir, "new.wire");

            var result = ReferenceService().UpdateReferences(new SourceFile(wire), new IFileReferenceIn[] { new ReferenceIn("w1", moved) }, new Dictionary<string, string>());

            Assert.Null(result.Exception);
            Assert.Contains(result.UpdatedReferences, u => u.Reference.RefId == "w1" && u.Reference.Path == moved && u.Status == FileState.Updated);
            Assert.DoesNotContain(result.UpdatedReferences, u => u.Status == FileState.Failed);
            Assert.Contains(moved, File.ReadAllText(wire));
        }

        [Fact]
        public void GetReferences_MissingFile_GivesAnError()
        {
            var result = ReferenceService().GetReferences(new SourceFile(Path.Combine(_dir, "gone.wire")), new Dictionary<string, string>());

            Assert.NotNull(result.Exception);
            Assert.Empty(result.References);
        }
    }
}
