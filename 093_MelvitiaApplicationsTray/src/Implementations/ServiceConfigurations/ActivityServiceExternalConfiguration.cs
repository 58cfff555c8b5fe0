/*
 * Builds the activity service base address once, from the configured host and path.
 */
using System;
using Melvitia.RemoteFileSystem.Forma.ActivityService;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    internal sealed class ActivityServiceExternalConfiguration : IActivityServiceExternalConfiguration
    {
        public ActivityServiceExternalConfiguration(ITrayConfigurationSettings settings)
        {
            BasePath = new Uri($"https://{settings.ActivityServiceHost}/{settings.ActivityServicePath}");
        }

        public Uri BasePath { get; }
    }
}
