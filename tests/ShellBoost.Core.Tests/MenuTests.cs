using System.IO;
using callback.ShellBoost.Core.WindowsShell;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class MenuTests
    {
        [Fact]
        public void CreateNewItem_KeepsTheCallersFolderAndItsFiles()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var file = Path.Combine(folder, "notes.txt");
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, "keep");
            try
            {
                Menu.CreateNewItem(".txt", new CreateNewItemOptions { TargetPath = folder }, throwOnError: false);

                Assert.True(File.Exists(file));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
