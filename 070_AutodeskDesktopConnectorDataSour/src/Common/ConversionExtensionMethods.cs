using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>Conversion of an icon to the provider view that also accepts null.</summary>
    internal static class ConversionExtensionMethods
    {
        internal static ProviderViews.IIcon ToProviderView(this Icon icon) => icon;
    }
}
