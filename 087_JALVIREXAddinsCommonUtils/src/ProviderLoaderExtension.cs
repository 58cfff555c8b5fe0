/*
 * Prepends a caller-supplied list of folders to the process PATH so that libraries in those
 * folders can be found, through a singleton whose ResolveFolders call stores the list and
 * registers each entry. Each folder must exist and is added only if PATH does not already hold it,
 * compared without regard to case. After each change, the new PATH length is checked, and the old
 * value is restored if the length is wrong. A registry helper retries HKCU and HKLM SOFTWARE keys
 * under Wow6432Node, and a static check tests whether reference paths fall under a root file's
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Addins.Common.Utils
{
    /// <summary>
    /// A helper class for resolving add-in folders and checking file references.
    /// </summary>
    public class ProviderLoaderExtension
    {
        /// <summary>
        /// Shared by all calls and replaced on each ResolveFolders call; RegisterEnvironmentPaths
        /// reads it.
        /// </summary>
        static List<string> _resolveFolders;
        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderLoaderExtension"/> class.
        /// </summary>
        ProviderLoaderExtension()
        {
        }

        static ProviderLoaderExtension _instance;

        /// <summary>
        /// Gets the ProviderLoaderExtension instance.
        /// </summary>
        public static ProviderLoaderExtension Instance
        {
            get
            {
                // Creates the instance on first access and returns the same one afterwards.
                return _instance ?? (_instance = new ProviderLoaderExtension());
            }
        }
        #region Register Environment Path

        static string RegistryLookup(string regkey, string regname)
        {
            if (string.IsNullOrWhiteSpace(regkey) || string.IsNullOrWhiteSpace(regname))
            {
                return null;
            }

            // Yields null when the key or value is absent or the value is not a string, which
            // triggers the retry below.
            var value = Microsoft.Win32.Registry.GetValue(regkey, regname, null) as string;
            if (value == null)
            {
                // For example, HKEY_CURRENT_USER\SOFTWARE\X becomes
                // HKEY_CURRENT_USER\SOFTWARE\Wow6432Node\X; keys already under Wow6432Node are not
                // rewritten.
                if (regkey.StartsWith("HKEY_CURRENT_USER\\SOFTWARE\\", StringComparison.InvariantCultureIgnoreCase)
                    && !regkey.StartsWith("HKEY_CURRENT_USER\\SOFTWARE\\Wow6432Node\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    regkey = regkey.Remove(0, "HKEY_CURRENT_USER\\SOFTWARE\\".Length);
                    regkey = "HKEY_CURRENT_USER\\SOFTWARE\\Wow6432Node\\" + regkey;
                    value = Microsoft.Win32.Registry.GetValue(regkey, regname, null) as string;
                }
                else if (regkey.StartsWith("HKEY_LOCAL_MACHINE\\SOFTWARE\\", StringComparison.InvariantCultureIgnoreCase)
                    && !regkey.StartsWith("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    regkey = regkey.Remove(0, "HKEY_LOCAL_MACHINE\\SOFTWARE\\".Length);
                    regkey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\" + regkey;
                    value = Microsoft.Win32.Registry.GetValue(regkey, regname, null) as string;
                }
            }

            return value;
        }
        public void ResolveFolders(IEnumerable<string> resolveFolders, bool useParentDirectoryIfPathHasExtension = true)
        {
            // Copies the sequence, so a null argument throws here before any PATH change.
            _resolveFolders = new List<string>(resolveFolders);
            RegisterEnvironmentPaths(useParentDirectoryIfPathHasExtension);
        }
        private static void RegisterEnvironmentPaths(bool useParentDirectoryIfPathHasExtension)
        {
            // Add the resolve folders to the PATH environment
            // variable so that dependent libraries can be found.
            foreach (var folderRelativePath in _resolveFolders)
            {
                AddToSystemPath(folderRelativePath, useParentDirectoryIfPathHasExtension);
            }
        }

        private static void AddToSystemPath(string relativePath, bool useParentDirectoryIfPathHasExtension)
        {
            var finalPath = relativePath;
            // A file path such as C:\Lib\native.dll is reduced to C:\Lib; a folder name containing
            // a dot is also treated as a file.
            if (useParentDirectoryIfPathHasExtension && Path.HasExtension(finalPath))
            {
                finalPath = Path.GetDirectoryName(finalPath);
            }

            // GetDirectoryName returns null for a root such as C:\, so this case also ends here.
            if (string.IsNullOrWhiteSpace(finalPath))
            {
                throw new ArgumentNullException(nameof(finalPath));
            }

            if (!Directory.Exists(finalPath))
            {
                throw new System.Exception(
                    string.Format(Resource.RegisterEnvironmentPathEx_InvalidResolveFolder, finalPath));
            }

            var originalPath = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            // Splits on the platform separator, which is ';' on Windows.
            var splitPath = new List<string>(originalPath.Split(Path.PathSeparator));

            // Check if the path has already been registered.
            if (!splitPath.Contains(finalPath, StringComparer.InvariantCultureIgnoreCase))
            {
                // Register to the PATH environment variable.
                Environment.SetEnvironmentVariable(
                    "PATH",
                    finalPath + Path.PathSeparator + originalPath,
                    EnvironmentVariableTarget.Process);

                // The process-wide environment path setting can grow longer than
                // what Windows supports which causes the environment variable to
                // silently be empty. In such cases, revert back and show the actual
                // exception cause to the user.
                var finalPathString = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                // Checks that PATH grew by exactly the prepended folder and separator: with an old
                // length of 100 and the folder C:\Lib, the new length must be 100 + 6 + 1 = 107.
                if (originalPath.Length != finalPathString.Length - (finalPath + Path.PathSeparator).Length)
                {
                    Environment.SetEnvironmentVariable("PATH", originalPath, EnvironmentVariableTarget.Process);
                    throw new Exception(Resource.RegisterEnvironmentPathEx_LongPath);
                }
            }
        }
        /// <summary>
        /// Lower-cases both sides and tests substring containment against the root folder plus a
        /// trailing backslash, so C:\Docs2\a.txt does not match root C:\Docs. An empty refsToCheck
        /// returns true.
        /// </summary>
        public static bool IsAllReferencesExistsUnderRoot(ISourceFile rootFile, IEnumerable<IFileReference> refsToCheck)
        {
            if (refsToCheck == null)
            {
                throw new ArgumentNullException("refs");
            }

            string rootFileInfo = new FileInfo(rootFile.FileName).DirectoryName.ToLower()+ "\\";
            return refsToCheck.All(x => x.Path.ToLower().Contains(rootFileInfo));
        }
        #endregion Register Environment Path

    }
}
