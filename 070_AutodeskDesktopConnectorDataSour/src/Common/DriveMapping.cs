using Autodesk.Common.IO;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// Maps a path of the provider (Source) to a folder of the drive (Destination); a mapping
    /// without a source (given back as "*") catches every other path.
    /// </summary>
    public class DriveMapping
    {
        public DriveMapping(FolderRelativePath source, FolderRelativePath destination)
        {
            Source = source;
            Destination = destination;
        }

        public DriveMapping(FolderRelativePath destination)
            : this(null, destination)
        {
        }

        internal DriveMapping(ProviderViews.ExternalMapping mapping)
            : this(string.IsNullOrEmpty(mapping.SourcePath) || mapping.SourcePath == "*" ? null : new FolderRelativePath(mapping.SourcePath),
                   new FolderRelativePath(mapping.RelativePath ?? string.Empty))
        {
        }

        public FolderRelativePath Source { get; }

        public FolderRelativePath Destination { get; }

        internal ProviderViews.ExternalMapping ToProviderViews()
        {
            return new ProviderViews.ExternalMapping(Source?.Value, Destination?.Value);
        }
    }
}
