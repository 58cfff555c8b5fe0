/*
 * Returns a default-size icon for file paths, and null for null or folder paths.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Imaging;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
	public static class ThumbnailHelper
	{
		public static BitmapSource GetThumbnail(FileSystemPath path)
		{
			return (path is null || path is FolderPath)
				? null
				: ThumbnailAndIconUtilities.GetIconAsBitmapSource(path, ThumbnailAndIconUtilities.IconSize.Default);
		}
	}
}
