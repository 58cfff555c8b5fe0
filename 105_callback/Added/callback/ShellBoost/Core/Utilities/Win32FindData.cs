using System;
using System.Collections.Generic;
using System.IO;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// One entry of a folder listing.
    /// </summary>
    public sealed class Win32FindData
    {
        private Win32FindData(FileSystemInfo info)
        {
            FullName = info.FullName;
            Name = info.Name;
            Attributes = info.Attributes;
        }

        public string FullName { get; }
        public string Name { get; }
        public FileAttributes Attributes { get; }
        public bool IsDirectory => (Attributes & FileAttributes.Directory) != 0;

        /// <summary>The files and folders of <paramref name="directoryPath"/>; nothing when it cannot be listed and <paramref name="throwOnError"/> is false.</summary>
        public static IEnumerable<Win32FindData> EnumerateFileSystemEntries(string directoryPath, Win32FindDataEnumerateOptions options, bool throwOnError = true)
        {
            if (directoryPath == null)
                throw new ArgumentNullException(nameof(directoryPath));

            FileSystemInfo[] infos;
            try
            {
                infos = new DirectoryInfo(directoryPath).GetFileSystemInfos();
            }
            catch (Exception e) when (!throwOnError && (e is IOException || e is UnauthorizedAccessException))
            {
                yield break;
            }

            foreach (var info in infos)
            {
                var entry = new Win32FindData(info);
                yield return entry;
                if (entry.IsDirectory && (options & Win32FindDataEnumerateOptions.Recursive) != 0)
                {
                    foreach (var child in EnumerateFileSystemEntries(entry.FullName, options, throwOnError))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
