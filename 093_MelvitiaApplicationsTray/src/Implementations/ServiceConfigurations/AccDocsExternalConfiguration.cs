/*
 * Supplies a base https address for remote file calls, built once from the tray settings.
 */
using System;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
	internal class AccDocsExternalConfiguration : RemoteFileSystem.AccDocs.IAccDocsExternalConfiguration
	{
		public AccDocsExternalConfiguration(ITrayConfigurationSettings settings)
		{
			// The scheme is always https, and the settings supply only the host and the path.
			BasePath = new Uri("https://" + settings.FileSyncApiHost + "/" + settings.FileSyncApiPath);
		}

		public Uri BasePath { get; }
	}
}
