using System;
using System.IO;
using JALVIREX.Common.Utils;
using Xunit;

namespace JALVIREX.Common.Tests
{
    public class PathUtilitiesTests
    {
        private readonly PathUtilities _paths = new PathUtilities();

        [Fact]
        public void ReferencePathResolvesAgainstTheReferencingFilesFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "xrefs"));
            string drawing = Path.Combine(folder, "main.dwg");
            string xref = Path.Combine(folder, "xrefs", "a.dwg");
            File.WriteAllText(xref, "");
            try
            {
                Assert.True(_paths.TryGetAbsolutePath(drawing, Path.Combine("xrefs", "a.dwg"), out string found, true));
                Assert.Equal(xref, found);
                Assert.False(_paths.TryGetAbsolutePath(drawing, Path.Combine("xrefs", "missing.dwg"), out _, true));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RelativePathOfAFileResolvesAgainstItsFolder()
        {
            string top = Path.Combine(Path.GetTempPath(), "asm", "top.sldasm");

            Assert.Equal(Path.Combine(Path.GetTempPath(), "parts", "a.sldprt"), top.GetAbsolutePath(Path.Combine("..", "parts", "a.sldprt")));
            Assert.Equal(Path.Combine(Path.GetTempPath(), "b.txt"), Path.GetTempPath().GetAbsolutePath("b.txt"));
        }

        [Fact]
        public void EmptyPathIsInvalidWithAMessage()
        {
            string message = null;

            Assert.False(_paths.IsValidFilePath(" ", ref message));
            Assert.False(string.IsNullOrEmpty(message));
        }

        [Fact]
        public void FolderGoesFirstOnPathOnlyOnce()
        {
            string before = Environment.GetEnvironmentVariable("PATH");
            string folder = Path.Combine(Path.GetTempPath(), "dbx-engine");
            try
            {
                _paths.SetEnvironmentPath(folder);
                _paths.SetEnvironmentPath(folder);

                string path = Environment.GetEnvironmentVariable("PATH");
                Assert.StartsWith(folder + Path.PathSeparator, path);
                Assert.Equal(path.IndexOf(folder, StringComparison.Ordinal), path.LastIndexOf(folder, StringComparison.Ordinal));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", before);
            }
        }
    }
}
