/*
 * Produces thumbnail bytes for a file through the shared imaging utilities, always requesting
 * medium size at the highest quality.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class ThumbnailProvider : IThumbnailProvider
    {
        private const Autodesk.Common.Windows.Imaging.ThumbnailAndIconUtilities.ThumbnailSize _defaultThumbnailSize =
            Autodesk.Common.Windows.Imaging.ThumbnailAndIconUtilities.ThumbnailSize.Medium;

        /// <summary>
        /// 100 is the top of the 0 to 100 quality range.
        /// </summary>
        private const short _defaultThumbnailQuality = 100; // in the [0,100] inteval

        public byte[] GetThumbnailAsBytes(FilePath filePath) => Autodesk.Common.Windows.Imaging.ThumbnailAndIconUtilities.GetThumbnailAsBytes(filePath, _defaultThumbnailSize, _defaultThumbnailQuality);
    }
}
