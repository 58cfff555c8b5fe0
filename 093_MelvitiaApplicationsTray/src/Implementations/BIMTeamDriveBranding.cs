using System.Drawing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Implementations
{
	/// <summary>
	/// Drive branding for BIM Team.
	/// </summary>
	internal sealed class BIMTeamDriveBranding : IDriveBranding
	{
		/// <summary>
		/// Gets the small badge.
		/// </summary>
		public Bitmap SmallBadgeBitmap => Resources.AutodeskBim360SmallBadge;

		/// <summary>
		/// Gets the name of the home screen banner.
		/// </summary>
		public string DisplayName => Resources.DriveBannerTextAutodeskBIMTeam;
	}
}
