using System.IO;
using System.Linq;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Tests.Shared;
using Xunit;

namespace JALVIREX.AddInProcess.OMV.Tests
{
    public class OMVAddInProcessTests
    {
        /// <summary>
        /// The OMV add-in process, started as the host starts it, answers a reference request on its pipe.
        /// </summary>
        [Fact]
        public void AddInProcess_ListsTheReferencesOfAnOmvFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "omv-process-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "part.stl"), "solid");
            var omv = Path.Combine(dir, "job.omv");
            File.WriteAllLines(omv, new[] { "CADFILENAME part.stl" });
            try
            {
                AddInProcessRunner.Run("JALVIREX.AddInProcess.OMV.exe", channel =>
                {
                    var result = new FileReferenceService.FileReferenceServiceClient(channel)
                        .GetReferences(new GetReferencesMessage { File = new SourceFile { FileName = omv } });

                    Assert.Equal(new[] { "CADFILENAME" }, result.References.Select(r => r.RefId));
                    Assert.Equal(Path.Combine(dir, "part.stl"), result.References[0].Path);
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
