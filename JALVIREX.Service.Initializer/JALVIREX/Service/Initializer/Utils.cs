using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace JALVIREX.Service.Initializer
{
    /// <summary>
    /// Reads where the file operation providers are from the application's settings.
    /// </summary>
    public static class Utils
    {
        public const string FileProviderPipelineFolderKey = "FileProviderPipelineFolder";
        public const string FileProviderLookupPathsKey = "FileProviderLookupPaths";

        /// <summary>
        /// The providers' pipeline folder: environment variables expanded, a relative path taken
        /// from the application's folder.
        /// </summary>
        public static string ParseFileProviderPipelineFolder()
        {
            return GetFullPath(ConfigurationManager.AppSettings[FileProviderPipelineFolderKey]);
        }

        /// <summary>
        /// The pipeline folder, and the further folders (';'-separated) where providers are looked
        /// up; the list stays null when none are set.
        /// </summary>
        public static void ParseFileProviderConfigSettings(ref string commonProviderAssembliesLocation, ref List<string> providerAssemblies)
        {
            commonProviderAssembliesLocation = ParseFileProviderPipelineFolder();

            var lookupPaths = ConfigurationManager.AppSettings[FileProviderLookupPathsKey];
            if (!string.IsNullOrWhiteSpace(lookupPaths))
            {
                providerAssemblies = lookupPaths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(p => !string.IsNullOrWhiteSpace(p))
                    .Select(GetFullPath)
                    .ToList();
            }
        }

        private static string GetFullPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(path.Trim())));
        }
    }
}
