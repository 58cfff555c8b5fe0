using System.IO;
using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client {
    /// <summary>
    /// An abstraction for file operations - supposed to make testing easier.
    /// </summary>
    public interface IFileOps {
        /// <summary>
        /// Generates a file name and directory structure out of a URN for a derivative.
        /// </summary>
        /// <param name="directory">The base directory.</param>
        /// <param name="urn">The derivative's URN.</param>
        /// <returns>The absolute file path.</returns>
        string GeneratePath(string directory, Urn urn);

        /// <summary>
        /// Generates a file name and directory structure out of a filename.
        /// </summary>
        /// <param name="directory">The base directory.</param>
        /// <param name="fullname">The file's full path.</param>
        /// <returns>The absolute file path.</returns>
        string GeneratePath(string directory, string fullname);

        /// <summary>
        /// Creates the directory structure necessary for writing a file, and the file itself.
        /// </summary>
        /// <param name="path">The path of the file to create.</param>
        /// <returns>A file stream.</returns>
        Stream CreateFile(string path);
    }
}
