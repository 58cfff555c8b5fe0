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
        /// Only the last segment of the name is kept, so every file lands directly in the
        /// directory; for example "a/b/c.svf" becomes "directory/c.svf".
        /// </summary>
        public string GeneratePath(string directory, string fullname)
        {
            return Path.Combine(directory, Path.GetFileName(fullname));
        }

        /// <summary>
        /// File.Create overwrites an existing file with the same path.
        /// </summary>
        public Stream CreateFile(string path)
        {
            return File.Create(path);
        }
    }
}
