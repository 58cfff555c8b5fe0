/*
 * Implements the drawing service on Windows by forwarding both overloads to the Icon ToByteArray
 * extension methods, passing the requested format and maximum size through unchanged.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Autodesk.Common.Windows.Extensions;
    using System.Drawing;
    using System.Drawing.Imaging;

    internal class WindowsDrawingService : IDrawingService
    {
        public byte[] ToByteArray(Icon icon)
        {
            return icon.ToByteArray();
        }

        public byte[] ToByteArray(Icon icon, ImageFormat imageFormat, int maximumSize)
        {
            return icon.ToByteArray(imageFormat, maximumSize);
        }
    }
}
