using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>Windows Forms images as WPF image sources.</summary>
public static class WindowsExtensionMethods
{
    public static BitmapSource ToBitmapSource(this Bitmap bitmap) => ToBitmapImage(bitmap);

    /// <summary>An image (PNG, JPEG, BMP, ...) read from its bytes.</summary>
    public static Bitmap ToBitmap(this byte[] imageBytes)
    {
        using var stream = new MemoryStream(imageBytes);
        using var image = Image.FromStream(stream);
        return new Bitmap(image);
    }

    public static BitmapSource IconToBitmapSource(this Icon icon)
    {
        using var bitmap = icon.ToBitmap();
        return ToBitmapImage(bitmap);
    }

    /// <summary>The image as PNG, decoded once and frozen so that any thread may use it.</summary>
    public static BitmapImage ToBitmapImage(this Bitmap bitmap)
    {
        using var stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        stream.Position = 0;
        var image = new BitmapImage();
        image.BeginInit();
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = stream;
        image.EndInit();
        image.Freeze();
        return image;
    }
}
