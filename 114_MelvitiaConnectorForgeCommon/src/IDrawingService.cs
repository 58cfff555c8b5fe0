/*
 * Declares conversion of an icon into image bytes, either in a default form or in a chosen
 * ImageFormat with a maximumSize argument.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Melvitia.Connector.Forge.Common
{
    public interface IDrawingService
    {
        Byte[] ToByteArray(Icon icon);
        Byte[] ToByteArray(Icon icon, ImageFormat imageFormat, int maximumSize);
    }
}
