using System;
using System.IO;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.SDK.Common;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference;
using MaxFileUtilities;
using MaxFileUtilities.DataModel;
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

        [Fact]
        public void GetReferences_SceneInAFolderWithCapitals_IsFoundAsWindowsFindsIt()
        {
            // The provider lowercases the scene's path, which Windows' file system doesn't mind.
            string folder = Directory.CreateDirectory(Path.Combine(_dir, "Scenes")).FullName;
            string texture = Path.Combine(folder, "Brick.png");
            File.WriteAllText(texture, "png");
            string scene = Path.Combine(folder, "House.max");
            MaxFileInterface.UpdateExternalDependencies(scene, new[] { new ExternalDependency { assetId = Guid.NewGuid(), assetType = "Bitmap", fileName = texture } });

            GetReferencesResult result = new FileReferenceProvider().GetReferences(new SourceFile(scene), (ProviderPropertyManagerInstance)null);

            Assert.Null(result.Exception);
            Assert.Equal(texture, Assert.Single(result.References).Path);
        }

        [Fact]
        public void UpdateReferences_SceneThatNoLongerHasDuplicates_MovesOnlyTheReferenceAsked()
        {
            string texture = Path.Combine(_dir, "brick.png");
            string stone = Path.Combine(_dir, "stone.png");
            File.WriteAllText(texture, "png");
            File.WriteAllText(stone, "png");
            string scene = Path.Combine(_dir, "house.max");
            var first = new ExternalDependency { assetId = Guid.NewGuid(), assetType = "Bitmap", fileName = texture };
            var second = new ExternalDependency { assetId = Guid.NewGuid(), assetType = "Bitmap", fileName = texture };
            var provider = new FileReferenceProvider();
            MaxFileInterface.UpdateExternalDependencies(scene, new[] { first, second });
            provider.GetReferences(new SourceFile(scene), (ProviderPropertyManagerInstance)null);
            second.fileName = stone;
            MaxFileInterface.UpdateExternalDependencies(scene, new[] { first, second });
            provider.GetReferences(new SourceFile(scene), (ProviderPropertyManagerInstance)null);

            provider.UpdateReferences(new SourceFile(scene), new[] { new FileReferenceIn(first.assetId.ToString(), Path.Combine(_dir, "wall.png"), null) }, (ProviderPropertyManagerInstance)null);

            Assert.Equal(stone, MaxFileInterface.GetExternalDependencies(scene).Single(d => d.assetId == second.assetId).fileName);
        }
    }
}
