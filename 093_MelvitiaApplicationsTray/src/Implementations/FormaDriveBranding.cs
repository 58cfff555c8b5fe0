/*
 * Supplies the Forma-branded subscribe and unsubscribe project images, small badge and banner name
 * from embedded resources, through IDriveBranding2.
 */
using System.Drawing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class FormaDriveBranding : IDriveBranding2
    {
        public Bitmap SubscribeToProjectBitmap => Resources.SubscribeFormaProject;
        public Bitmap UnsubscribeFromProjectBitmap => Resources.UnsubscribeFormaProject;
        public Bitmap SmallBadgeBitmap => Resources.AutodeskFormaSmallBadge;
        public string DisplayName => Resources.DriveBannerTextAutodeskForma;
    }
}
