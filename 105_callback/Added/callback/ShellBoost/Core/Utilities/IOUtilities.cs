using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// File and path helpers used across the library.
    /// </summary>
    public static class IOUtilities
    {
        private const int ERROR_SHARING_VIOLATION = 32;
        private const int ERROR_LOCK_VIOLATION = 33;

        public static bool FileExists(string path)
        {
            try
            {
                return path != null && File.Exists(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
        }

        public static bool DirectoryExists(string path)
        {
            try
            {
                return path != null && Directory.Exists(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
        }

        public static bool PathExists(string path) => FileExists(path) || DirectoryExists(path);

        public static bool PathIsDirectory(string path) => DirectoryExists(path);

        public static FileAttributes? PathGetAttributes(string path) => PathExists(path) ? File.GetAttributes(path) : (FileAttributes?)null;

        public static DateTime? PathGetCreationTime(string path) => PathExists(path) ? File.GetCreationTime(path) : (DateTime?)null;

        public static DateTime? PathGetLastWriteTime(string path) => PathExists(path) ? File.GetLastWriteTime(path) : (DateTime?)null;

        public static DateTime? PathGetLastAccessTime(string path) => PathExists(path) ? File.GetLastAccessTime(path) : (DateTime?)null;

        public static long? PathGetSize(string path) => FileExists(path) ? new FileInfo(path).Length : (long?)null;

        /// <summary>The extension with its leading dot, from a path or a bare extension.</summary>
        public static string PathGetExtension(string path)
        {
            if (path == null)
                return null;

            if (path.IndexOf('.') < 0)
                return "." + path;

            return Path.GetExtension(path);
        }

        /// <summary>Joins two path parts without checking their characters.</summary>
        public static string PathCombineNoCheck(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
                return path2;

            if (string.IsNullOrEmpty(path2))
                return path1;

            var last = path1[path1.Length - 1];
            if (last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar)
                return path1 + path2;

            return path1 + Path.DirectorySeparatorChar + path2;
        }

        public static string StripTerminatingPathSeparators(string path)
        {
            if (path == null)
                return null;

            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static bool PathIsChild(string parentPath, string path, bool normalize) => PathIsChild(parentPath, path, normalize, out _);

        /// <summary>True when <paramref name="path"/> lies under <paramref name="parentPath"/>; <paramref name="childPath"/> is the relative rest.</summary>
        public static bool PathIsChild(string parentPath, string path, bool normalize, out string childPath)
        {
            childPath = null;
            if (parentPath == null || path == null)
                return false;

            if (normalize)
            {
                parentPath = NormalizePath(parentPath);
                path = NormalizePath(path);
            }

            parentPath = StripTerminatingPathSeparators(parentPath);
            if (path.Length <= parentPath.Length || !path.StartsWith(parentPath, StringComparison.OrdinalIgnoreCase))
                return false;

            var separator = path[parentPath.Length];
            if (separator != Path.DirectorySeparatorChar && separator != Path.AltDirectorySeparatorChar)
                return false;

            childPath = path.Substring(parentPath.Length + 1);
            return childPath.Length > 0;
        }

        /// <summary>A full path (with the "\\?\" long-path prefix removed).</summary>
        public static string NormalizePath(string path)
        {
            if (path == null)
                return null;

            path = DenormalizePath(path);
            return Path.GetFullPath(path);
        }

        public static string DenormalizePath(string path)
        {
            if (path == null)
                return null;

            if (path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
                return @"\\" + path.Substring(8);

            if (path.StartsWith(@"\\?\", StringComparison.Ordinal))
                return path.Substring(4);

            return path;
        }

        public static bool PathIsValidFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                return false;

            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && fileName.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
        }

        public static string PathToValidFileName(string fileName, char replacement = '_')
        {
            if (fileName == null)
                return null;

            var chars = fileName.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(Path.GetInvalidFileNameChars(), chars[i]) >= 0 || "\\/:*?\"<>|".IndexOf(chars[i]) >= 0)
                {
                    chars[i] = replacement;
                }
            }
            return new string(chars);
        }

        public static bool DirectoryCreate(string path, bool throwOnError = true)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        /// <summary>Creates the folder that will hold <paramref name="filePath"/>.</summary>
        public static bool FileCreateDirectory(string filePath, bool throwOnError = true)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            var dir = Path.GetDirectoryName(filePath);
            if (string.IsNullOrEmpty(dir) || Directory.Exists(dir))
                return false;

            return DirectoryCreate(dir, throwOnError);
        }

        public static bool DirectoryDelete(string path, bool recursive = false, bool throwOnError = true)
        {
            try
            {
                if (!Directory.Exists(path))
                    return false;

                Directory.Delete(path, recursive);
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        /// <summary>Deletes a file; with <paramref name="unprotect"/> a read-only file is made writable first.</summary>
        public static bool FileDelete(string path, bool throwOnError = true, bool unprotect = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            try
            {
                if (!File.Exists(path))
                    return false;

                if (unprotect)
                {
                    FileUnprotect(path, throwOnError);
                }

                File.Delete(path);
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        /// <summary>Removes the read-only, hidden and system attributes of a file.</summary>
        public static bool FileUnprotect(string path, bool throwOnError = true)
        {
            try
            {
                if (!File.Exists(path))
                    return false;

                var attributes = File.GetAttributes(path);
                var cleared = attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                if (cleared != attributes)
                {
                    File.SetAttributes(path, cleared);
                }
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        /// <summary>Copies <paramref name="source"/> over <paramref name="destination"/>, creating its folder.</summary>
        public static bool FileOverwrite(string source, string destination, bool unprotect = true, bool throwOnError = true)
        {
            try
            {
                if (!File.Exists(source))
                    return false;

                FileCreateDirectory(destination, throwOnError);
                if (unprotect)
                {
                    FileUnprotect(destination, throwOnError);
                }

                File.Copy(source, destination, true);
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        /// <summary>Clears the read-only and system attributes that make a folder a "system folder".</summary>
        public static int PathUnmakeSystemFolder(string path, bool throwOnError = true)
        {
            try
            {
                var attributes = File.GetAttributes(path);
                File.SetAttributes(path, attributes & ~(FileAttributes.ReadOnly | FileAttributes.System));
                return 0;
            }
            catch (Exception e) when (!throwOnError)
            {
                return e.HResult;
            }
        }

        public static bool IsSharingViolation(Exception exception, bool includeLockViolation = true)
        {
            if (!(exception is IOException))
                return false;

            var code = exception.HResult & 0xFFFF;
            return code == ERROR_SHARING_VIOLATION || (includeLockViolation && code == ERROR_LOCK_VIOLATION);
        }

        /// <summary>Runs <paramref name="action"/>, retrying on sharing violations up to <paramref name="maxRetries"/> times.</summary>
        public static void WrapSharingViolations(Action action, Func<IOException, int, bool> exceptionsCallback = null, int maxRetries = 10, int waitTime = 100)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            for (var i = 0; ; i++)
            {
                try
                {
                    action();
                    return;
                }
                catch (IOException e) when (IsSharingViolation(e) && i < maxRetries)
                {
                    if (exceptionsCallback != null && !exceptionsCallback(e, i))
                        throw;

                    Thread.Sleep(waitTime);
                }
            }
        }

        /// <summary>Copies at most <paramref name="count"/> bytes (all when negative); returns the number copied.</summary>
        public static long CopyTo(Stream input, Stream output, long count = -1, int bufferSize = 81920)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            if (output == null)
                throw new ArgumentNullException(nameof(output));

            var buffer = new byte[bufferSize];
            long total = 0;
            while (count < 0 || total < count)
            {
                var toRead = count < 0 ? buffer.Length : (int)Math.Min(buffer.Length, count - total);
                var read = input.Read(buffer, 0, toRead);
                if (read <= 0)
                    break;

                output.Write(buffer, 0, read);
                total += read;
            }
            return total;
        }

        public static async Task<long> CopyToAsync(Stream input, Stream output, long count = -1, int bufferSize = 81920)
        {
            var buffer = new byte[bufferSize];
            long total = 0;
            while (count < 0 || total < count)
            {
                var toRead = count < 0 ? buffer.Length : (int)Math.Min(buffer.Length, count - total);
                var read = await input.ReadAsync(buffer, 0, toRead).ConfigureAwait(false);
                if (read <= 0)
                    break;

                await output.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                total += read;
            }
            return total;
        }

        /// <summary>Writes a manifest resource of <paramref name="assembly"/> to <paramref name="directoryPath"/> (once, unless <paramref name="refresh"/>); returns the file path.</summary>
        public static string ExtractAssemblyResource(Assembly assembly, string directoryPath, string name, bool refresh = false)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));

            if (name == null)
                throw new ArgumentNullException(nameof(name));

            var path = Path.Combine(directoryPath, name);
            if (!refresh && File.Exists(path))
                return path;

            using (var stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    return null;

                FileCreateDirectory(path, true);
                using (var file = File.Create(path))
                {
                    stream.CopyTo(file);
                }
            }
            return path;
        }

        /// <summary>Tells Explorer that <paramref name="path"/> changed.</summary>
        public static void PathRefreshExplorer(string path, SHCNE change = SHCNE.SHCNE_UPDATEDIR)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            ShellUtilities.ChangeNotify(change, SHCNF.SHCNF_PATHW, path);
        }
    }
}
