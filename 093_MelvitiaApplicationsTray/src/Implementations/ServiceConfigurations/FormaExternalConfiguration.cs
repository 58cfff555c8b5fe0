/*
 * Builds the file sync API base address from the configured host and path, and passes the
 * configured project host prefix through as is.
 */
using System;
using Melvitia.RemoteFileSystem.Forma;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    internal class FormaExternalConfiguration : IFormaExternalConfiguration
    {
        public FormaExternalConfiguration(ITrayConfigurationSettings settings)
        {
            BasePath = new Uri($"https://{settings.FileSyncApiHost}/{settings.FileSyncApiPath}");
            AccProjectHostPrefix = settings.AccProjectHostPrefix;
        }

        public Uri BasePath { get; }

        public string AccProjectHostPrefix { get; }
    }
}
