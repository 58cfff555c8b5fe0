using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.PowerMill.Tests
{
    public class PowerMillReferencesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "powermill-" + Guid.NewGuid().ToString("N"));

        public PowerMillReferencesTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        /// <summary>The reference service as the add-in process builds it.</summary>
        private static IFileReferenceService ReferenceService()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.PowerMill").GetType("JALVIREX.AddInProcess.PowerMill.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            var services = (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProvider" } });
            return services.GetRequiredService<IFileOperationProvider>().FileReferenceService;
        }

        [Fact]
        public void UpdateReferences_MissingProject_GivesAnError()
        {
            var project = Path.Combine(_dir, "gone", "job.pmlprj");

            var result = ReferenceService().UpdateReferences(new SourceFile(project), Array.Empty<IFileReferenceIn>(), new Dictionary<string, string>());

            Assert.NotNull(result.Exception);
            Assert.Empty(result.UpdatedReferences);
        }
    }
}
