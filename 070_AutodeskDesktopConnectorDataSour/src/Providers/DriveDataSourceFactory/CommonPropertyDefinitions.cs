/*
 * Supplies shared drive property definitions. Each getter builds a new PropertyDefinition on every
 * read, so callers never share one instance. LocalStateIconEnum is a hidden long value.
 */
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    public static class CommonPropertyDefinitions
    {
        public static PropertyDefinition StatusIcons
        {
            get { return new PropertyDefinition("System.StorageProviderUIStatus", DataType.ImageInfo); }
        }
        public static PropertyDefinition LocalStateIconEnum
        {
            get { return new PropertyDefinition("DesktopConnector.Core.LocalStateIconEnum", DataType.Long) { IsVisible = false }; }
        }
    }
}
