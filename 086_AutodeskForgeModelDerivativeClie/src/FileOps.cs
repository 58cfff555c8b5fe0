using System.IO;
using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// A simple implementation of file operations.
    /// </summary>
    internal class FileOps : IFileOps
    {
        public string GeneratePath(string directory, Urn urn)
        {
            return GeneratePath(directory, urn.ToString());
        }

        /// <summary>
        /// The relative structure of the name is kept under the directory, without the URN's
        /// prefix up to its last colon; for example "urn:adsk.viewing:fs.file:a/b/c.svf" becomes
        /// "directory/a/b/c.svf".
        /// </summary>
        public string GeneratePath(string directory, string fullname)
        {
            return Path.Combine(directory, fullname.Substring(fullname.LastIndexOf(':') + 1));
        }

        /// <summary>
        /// File.Create overwrites an existing file with the same path.
        /// </summary>
        public Stream CreateFile(string path)
        {
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            return File.Create(path);
        }
    }
}
