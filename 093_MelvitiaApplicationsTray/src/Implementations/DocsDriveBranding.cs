using System.Drawing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    ///  Custom Drive banner is used for Docs accounts to return the required resources for Drive branding.
    /// </summary>
    sealed class DocsDriveBranding : IDriveBranding2, IDriveBranding
    {
        public Bitmap SubscribeToProjectBitmap => Resources.SubscribeDocsProject;

        public Bitmap UnsubscribeFromProjectBitmap => Resources.UnsubscribeDocsProject;

        public Bitmap SmallBadgeBitmap => Resources.AutodeskDocsSmallBadge;

        public string DisplayName => Resources.DriveBannerTextAutodeskDocs;
    }
}
