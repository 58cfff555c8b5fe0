using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.SolidWorks.Tests
{
    /// <summary>
    /// The SolidWorks add-in as its process builds it. The document manager needs a licence key and
    /// none exists here, so every file operation must end in the provider's licence error.
    /// </summary>
    public class SolidWorksProviderTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sw-" + Guid.NewGuid().ToString("N"));

        public SolidWorksProviderTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        private static IFileOperationProvider Provider()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.SolidWorks").GetType("JALVIREX.AddInProcess.SolidWorks.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            var services = (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProvider" } });
            return services.GetRequiredService<IFileOperationProvider>();
        }

        [Fact]
        public void WithoutALicenceKey_TheDocumentManagerIsNotLoaded_AndTheFileIsLeftAlone()
        {
            var part = Path.Combine(_dir, "bracket.sldprt");
            File.WriteAllText(part, "part");
            var provider = Provider();

            var error = Record.Exception(() => provider.FileReferenceService.GetReferences(new SourceFile(part), new Dictionary<string, string>()));

            Assert.Contains("not installed", error.Message);
            Assert.Equal("part", File.ReadAllText(part));
        }
    }
}
