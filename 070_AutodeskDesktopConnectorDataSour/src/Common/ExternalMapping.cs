using Autodesk.Common.IO;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// Maps a folder outside the workspace (Source) to a folder of the drive (Destination); a
    /// mapping without a source (given back as "*") catches every outside path.
    /// </summary>
    public class ExternalMapping
    {
        public ExternalMapping(FolderPath source, FolderRelativePath destination)
        {
            Source = source;
            Destination = destination;
        }

        public ExternalMapping(FolderRelativePath destination)
            : this(null, destination)
        {
        }

        internal ExternalMapping(ProviderViews.ExternalMapping mapping)
            : this(string.IsNullOrEmpty(mapping.SourcePath) || mapping.SourcePath == "*" ? null : new FolderPath(mapping.SourcePath),
                   new FolderRelativePath(mapping.RelativePath ?? string.Empty))
        {
        }

        public FolderPath Source { get; }

        public FolderRelativePath Destination { get; }

        internal ProviderViews.ExternalMapping ToProviderViews()
        {
            return new ProviderViews.ExternalMapping(Source?.Value, Destination?.Value);
        }
    }
}
