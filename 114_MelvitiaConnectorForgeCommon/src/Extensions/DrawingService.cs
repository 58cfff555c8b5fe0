/*
 * Icon extension methods that turn an icon into bytes by passing each call to the IDrawingService
 * instance resolved from PlatformServices at call time.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Melvitia.Connector.Forge.Common.Extensions
{
    /// <summary>
    /// A service for Drawing::Icon to draw
    /// </summary>
    public static class DrawingService
    {
        public static byte[] ToByteArray(this Icon icon)
        {
            return PlatformServices.GetInstanceOf<IDrawingService>().ToByteArray(icon);
        }

        public static byte[] ToByteArray(this Icon icon, ImageFormat imageFormat, int maximumSize)
        {
            return PlatformServices.GetInstanceOf<IDrawingService>().ToByteArray(icon, imageFormat, maximumSize);
        }
    }
}
