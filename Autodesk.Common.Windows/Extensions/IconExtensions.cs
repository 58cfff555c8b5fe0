using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Autodesk.Common.Windows.Extensions;

public static class IconExtensions
{
    /// <summary>The icon in the .ico file format.</summary>
    public static byte[] ToByteArray(this Icon icon)
    {
        using var stream = new MemoryStream();
        icon.Save(stream);
        return stream.ToArray();
    }

    /// <summary>The icon as an image of the given format, scaled down (keeping its proportions) when a side is longer than <paramref name="maximumSize"/> pixels.</summary>
    public static byte[] ToByteArray(this Icon icon, ImageFormat imageFormat, int maximumSize)
    {
        using var bitmap = icon.ToBitmap();
        var scale = System.Math.Min(1d, (double)maximumSize / System.Math.Max(bitmap.Width, bitmap.Height));
        using var scaled = new Bitmap(bitmap, new Size(System.Math.Max(1, (int)(bitmap.Width * scale)), System.Math.Max(1, (int)(bitmap.Height * scale))));
        using var stream = new MemoryStream();
        scaled.Save(stream, imageFormat);
        return stream.ToArray();
    }

    /// <summary>The smallest image of an icon in the .ico file format; null when there are no bytes.</summary>
    public static Icon? ToSmallestIcon(this byte[]? iconBytes)
    {
        if (iconBytes == null || iconBytes.Length == 0)
            return null;
        using var stream = new MemoryStream(iconBytes);
        // The icon whose size is nearest to the one asked for is taken, so asking for one pixel
        // gives the smallest.
        return new Icon(stream, new Size(1, 1));
    }
}
