/*
 * Supplies the Fusion-branded subscribe and unsubscribe project images, small badge and banner
 * name from embedded resources, through IDriveBranding2.
 */
using System.Drawing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class FusionDriveBranding : IDriveBranding2
    {
        public Bitmap SubscribeToProjectBitmap => Resources.SubscribeFusionProject;
        public Bitmap UnsubscribeFromProjectBitmap => Resources.UnsubscribeFusionProject;
        public Bitmap SmallBadgeBitmap => Resources.AutodeskFusion360SmalBadge;
        public string DisplayName => Resources.DriveBannerTextAutodeskFusion;
    }
}
