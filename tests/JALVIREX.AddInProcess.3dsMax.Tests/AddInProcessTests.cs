using System.IO;
using System.Linq;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Tests.Shared;
using MaxFileUtilities;
using MaxFileUtilities.DataModel;
using Xunit;

namespace JALVIREX.AddInProcess._3dsMax.Tests
{
    public class AddInProcessTests
    {
        /// <summary>
        /// The 3ds Max add-in process, started as the host starts it, lists a scene's texture on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheReferencesOfAScene()
        {
            // The provider compares lowercased paths, so the folder is named in lower case.
            var dir = Path.Combine(Path.GetTempPath(), "max-process-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "tex.png"), "png");
            var scene = Path.Combine(dir, "scene.max");
            MaxFileInterface.UpdateExternalDependencies(scene, new[] { new ExternalDependency { assetId = System.Guid.NewGuid(), assetType = "Bitmap", fileName = "tex.png" } });
            try
            {
                AddInProcessRunner.Run("JALVIREX.AddInProcess.3dsMax.exe", channel =>
                {
                    var result = new FileReferenceService.FileReferenceServiceClient(channel)
                        .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = scene } });

                    Assert.Equal(new[] { Path.Combine(dir, "tex.png") }, result.References.Select(r => r.Path));
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
