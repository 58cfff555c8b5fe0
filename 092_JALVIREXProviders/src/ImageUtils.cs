/*
 * Thin image helper over the shared thumbnail utilities: one method reads a file's thumbnail as
 * bytes, and the other decodes bytes, rescales the image and re-encodes it.
 */
using System.Drawing;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Utility class that contains methods for performing common image operations
    /// </summary>
    public sealed class ImageUtils : IImageUtils
    {
        /// <inheritdoc />
        public byte[] GetThumbnailAsBytes(string fileName, short maxDimensionSize, short quality) =>
            ThumbnailAndIconUtilities.GetThumbnailAsBytes( fileName, maxDimensionSize, quality);

        /// <inheritdoc />
        public byte[] ScaleAndOptimize(byte[] bytes, short maxSize, bool allowScaleUp, short optQuality)
        {
            // The nested using blocks dispose the decoded bitmap and the scaled image once the
            // optimized bytes are produced; as yields null if either image is not a Bitmap.
            using (Bitmap bitmap = ThumbnailAndIconUtilities.ConvertBytesToThumbnailImage(bytes) as Bitmap)
                using (var img = ThumbnailAndIconUtilities.ScaleImage(bitmap, maxSize, allowScaleUp))
                    return ThumbnailAndIconUtilities.ConvertBitmapToOptimizedBytes(img as Bitmap, optQuality);
        }
    }
}
