/*
 * Builds the common workspace base address once, from the configured host and path.
 */
using System;
using Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    internal class CommonWorkspaceExternalConfiguration : ICommonWorkspaceExternalConfiguration
    {
        public CommonWorkspaceExternalConfiguration(ITrayConfigurationSettings settings)
        {
            CommonWorkspaceBasePath = new Uri($"https://{settings.CommonWorkspaceHost}/{settings.CommonWorkspacePath}");
        }

        public Uri CommonWorkspaceBasePath { get; }
    }
}
