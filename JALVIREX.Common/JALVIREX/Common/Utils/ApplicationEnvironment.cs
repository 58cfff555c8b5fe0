using System;
using System.IO;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Default folders of an instance under the user's local application data; "{0}" stands for
    /// the instance id (<see cref="ApplicationState.JALVIREXInstanceId"/>).
    /// </summary>
    public static class ApplicationEnvironment
    {
        private static readonly string InstanceRoot = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Autodesk", "{0}", "File Operations System");

        public static string PersistentLocation => InstanceRoot + Path.DirectorySeparatorChar;

        public static string PersistentProviderCustomConfigurationLocation => Path.Combine(InstanceRoot, "Plugins") + Path.DirectorySeparatorChar;

        public static string LogPath => Path.Combine(InstanceRoot, "Logs");
    }
}
