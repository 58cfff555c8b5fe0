using System;
using Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    internal class L2FSExternalConfiguration : IL2FSExternalConfiguration
    {
        public L2FSExternalConfiguration(ITrayConfigurationSettings settings)
        {
            // Host and path are joined under https into the base URI.
            L2FSBasePath = new Uri($"https://{settings.L2FSHost}/{settings.L2FSPath}");
        }

        public Uri L2FSBasePath { get; }
    }
}
