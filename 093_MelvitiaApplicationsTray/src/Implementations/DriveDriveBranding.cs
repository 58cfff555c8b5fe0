/*
 * Supplies the Drive small badge image and banner display name from embedded resources, through
 * the simpler IDriveBranding, which has no project images.
 */
using System.Drawing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class DriveDriveBranding : IDriveBranding
    {
        public Bitmap SmallBadgeBitmap => Resources.AutodeskDriveSmallBadge;
        public string DisplayName => Resources.DriveBannerTextAutodeskDrive;
    }
}
