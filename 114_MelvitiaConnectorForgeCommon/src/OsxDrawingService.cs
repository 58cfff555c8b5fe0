/*
 * Implements the drawing service for macOS, where both icon-to-byte overloads throw
 * PlatformNotSupportedException instead of producing image data.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System.Drawing;
    using System.Drawing.Imaging;

    internal class OsxDrawingService : IDrawingService
    {
        public byte[] ToByteArray(Icon icon)
        {
            throw new System.PlatformNotSupportedException();
        }

        public byte[] ToByteArray(Icon icon, ImageFormat imageFormat, int maximumSize)
        {
            throw new System.PlatformNotSupportedException();
        }
    }
}
