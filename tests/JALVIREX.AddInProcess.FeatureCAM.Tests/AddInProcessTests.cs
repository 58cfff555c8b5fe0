using System.IO;
using System.Linq;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Tests.Shared;
using Xunit;

namespace JALVIREX.AddInProcess.FeatureCAM.Tests
{
    public class AddInProcessTests
    {
        /// <summary>
        /// The FeatureCAM add-in process, started as the host starts it, lists a project's toolpath file on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheToolpathOfAProject()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fcm-process-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var project = Path.Combine(dir, "part.fcm");
            File.WriteAllText(project, "project");
            File.WriteAllText(Path.Combine(dir, "part.fmp"), "toolpath");
            try
            {
                AddInProcessRunner.Run("JALVIREX.AddInProcess.FeatureCAM.exe", channel =>
                {
                    var result = new FileReferenceService.FileReferenceServiceClient(channel)
                        .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = project } });

                    Assert.Equal(new[] { "TOOLPATH" }, result.References.Select(r => r.RefId));
                    Assert.Equal(Path.Combine(dir, "part.fmp"), result.References[0].Path);
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
