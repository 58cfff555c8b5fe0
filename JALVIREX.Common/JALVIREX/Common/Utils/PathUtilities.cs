using System;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Path helpers of the providers: relative paths are taken against a base folder, and a
    /// folder can be put in front of the process PATH so that native libraries there load.
    /// </summary>
    public sealed class PathUtilities : IPathUtilities
    {
        public string GetAbsolutePath(string baseDirectory, string path)
            => Path.IsPathRooted(path) ? Path.GetFullPath(path) : Path.GetFullPath(Path.Combine(baseDirectory, path));

        public string GetAssemblyDirectory(Assembly assembly) => PathExtension.GetAssemblyDirectory(assembly);

        public bool IsValidFilePath(string path, out Exception exception)
        {
            exception = null;
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("The path is empty.", nameof(path));
                Path.GetFullPath(path);
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException || ex is System.Security.SecurityException)
            {
                exception = ex;
                return false;
            }
        }

        public bool IsValidFilePath(string path, ref string message)
        {
            if (IsValidFilePath(path, out Exception exception))
                return true;
            message = exception.Message;
            return false;
        }

        /// <summary>Puts <paramref name="directory"/> first on the process PATH unless it is already there.</summary>
        public void SetEnvironmentPath(string directory)
        {
            string current = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            var entries = current.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            if (entries.Any(e => string.Equals(e.TrimEnd(Path.DirectorySeparatorChar), directory.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)))
                return;
            Environment.SetEnvironmentVariable("PATH", directory + Path.PathSeparator + current);
        }

        /// <summary>
        /// Resolves <paramref name="referencePath"/> against the folder of <paramref name="fileName"/>.
        /// With <paramref name="mustExist"/> the result counts only if a file is there.
        /// </summary>
        public bool TryGetAbsolutePath(string fileName, string referencePath, out string absolutePath, bool mustExist)
        {
            absolutePath = string.Empty;
            if (!IsValidFilePath(referencePath, out _))
                return false;
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName)) ?? string.Empty;
            string candidate = GetAbsolutePath(folder, referencePath);
            if (mustExist && !File.Exists(candidate))
                return false;
            absolutePath = candidate;
            return true;
        }
    }
}
