using System;
using System.IO;
using System.Reflection;

namespace JALVIREX.Common.Utils
{
    public static class PathExtension
    {
        /// <summary>
        /// Resolves <paramref name="relativePath"/> against <paramref name="sourcePath"/>: against the folder
        /// itself when it is an existing folder and <paramref name="sourceIsFile"/> is not set, else against
        /// the folder that holds it. A rooted <paramref name="relativePath"/> is only normalized.
        /// </summary>
        public static string GetAbsolutePath(this string sourcePath, string relativePath, bool sourceIsFile = false)
        {
            if (Path.IsPathRooted(relativePath))
                return Path.GetFullPath(relativePath);
            string baseFolder = !sourceIsFile && Directory.Exists(sourcePath) ? sourcePath : Path.GetDirectoryName(Path.GetFullPath(sourcePath));
            return Path.GetFullPath(Path.Combine(baseFolder ?? string.Empty, relativePath));
        }

        /// <summary>The folder the assembly was loaded from.</summary>
        public static string GetAssemblyDirectory(Assembly assembly)
            => Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
    }
}
