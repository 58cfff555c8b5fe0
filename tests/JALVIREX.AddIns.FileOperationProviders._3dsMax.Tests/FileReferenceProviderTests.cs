using System;
using System.IO;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.SDK.Common;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference;
using Xunit;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.Tests
{
    public class FileReferenceProviderTests : IDisposable
    {
        // The provider compares lowercased paths, so the folder is named in lower case.
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "max" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void GetReferences_FileThatIsNoScene_ReportsInvalidSignature()
        {
            string notScene = Path.Combine(_dir, "notes.max");
            File.WriteAllText(notScene, "plain text");

            GetReferencesResult result = new FileReferenceProvider().GetReferences(new SourceFile(notScene), (ProviderPropertyManagerInstance)null);

            Assert.Equal("Invalid file signature", result.Exception.Message);
            Assert.Empty(result.References);
        }
    }
}
