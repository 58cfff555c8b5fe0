using System;
using System.IO;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.SDK.Common;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders.FeatureCAM.FileReference;
using Xunit;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM.Tests
{
    public class FileReferenceProviderTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void UpdateReferences_MissingProject_ReturnsTheErrorAndNoReferences()
        {
            string project = Path.Combine(_dir, "gone.fcm");

            UpdateReferencesResult result = new FileReferenceProvider().UpdateReferences(new SourceFile(project),
                new[] { new FileReferenceIn("TOOLPATH", Path.Combine(_dir, "gone.fmp"), null) }, (ProviderPropertyManagerInstance)null);

            Assert.IsType<FileNotFoundException>(result.Exception);
            Assert.Empty(result.UpdatedReferences);
        }
    }
}
