using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>An icon given by its bytes (.ico content), or by an icon file.</summary>
    public class Icon : ProviderViews.IIcon
    {
        public Icon(byte[] content)
        {
            Content = content;
        }

        public Icon(IconFile file)
        {
            IconFile = file;
        }

        public byte[] Content { get; }

        public IconFile IconFile { get; }

        ProviderViews.IconFile ProviderViews.IIcon.File => IconFile?.ToProviderView() ?? default;
    }
}
