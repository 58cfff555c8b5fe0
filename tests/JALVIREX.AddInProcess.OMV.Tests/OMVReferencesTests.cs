using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.OMV.Tests
{
    public class OMVReferencesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "omv-" + Guid.NewGuid().ToString("N"));

        public OMVReferencesTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        /// <summary>The container as the add-in process builds it when started for the given contract.</summary>
        private static IServiceProvider Services(string activatedType)
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.OMV").GetType("JALVIREX.AddInProcess.OMV.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            return (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", activatedType } });
        }

        private static IFileReferenceService ReferenceService()
            => Services("IFileOperationProvider").GetRequiredService<IFileOperationProvider>().FileReferenceService;

        [Fact]
        public void Configuration_OffersTheReferenceServiceForOmvFiles()
        {
            var configuration = Services("IFileOperationProviderConfiguration").GetRequiredService<IFileOperationProviderConfiguration>();

            Assert.Equal(new[] { ".omv" }, configuration.FileReferenceServiceConfiguration.SupportedExtensions.Value);
        }

        [Fact]
        public void GetReferences_ResolvesTheNamedFilesInTheFolder_AndDropsMissingOnes()
        {
            File.WriteAllText(Path.Combine(_dir, "part.stl"), "solid");
            File.WriteAllText(Path.Combine(_dir, "machine.opt"), "options");
            var omv = Path.Combine(_dir, "job.omv");
            File.WriteAllLines(omv, new[] { "HEADER", "CADFILENAME part.stl", "cldatafilename missing.cl", "SETTINGSFILENAME machine.opt" });

            var result = ReferenceService().GetReferences(new SourceFile(omv), new Dictionary<string, string>());

            Assert.Null(result.Exception);
            Assert.Equal(new[] { "CADFILENAME:part.stl", "SETTINGSFILENAME:machine.opt" },
                result.References.Select(r => r.RefId + ":" + Path.GetFileName(r.Path)).OrderBy(s => s));
        }
    }
}
