using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Autodesk.Common.Windows.Imaging;

/// <summary>Thumbnails and icons of files as the shell shows them, and their conversions to bytes and WPF images.</summary>
public static class ThumbnailAndIconUtilities
{
    private const uint ShgfiIcon = 0x000000100;
    private const uint ShgfiLargeIcon = 0x000000000;
    private const uint ShgfiSmallIcon = 0x000000001;
    private const uint ShgfiUseFileAttributes = 0x000000010;
    private const uint FileAttributeNormal = 0x80;
    private const int SiigbfResizeToFit = 0x00;

    /// <summary>Thumbnail sizes; the value is the longest side in pixels.</summary>
    public enum ThumbnailSize
    {
        Small = 32,
        Medium = 96,
        Large = 256,
    }

    public enum IconSize
    {
        /// <summary>The shell's usual size (large, 32 pixels at 100%).</summary>
        Default,
        Small,
        Large,
    }

    /// <summary>
    /// The shell's thumbnail of the file (its preview, or its icon when there is none) encoded by
    /// <see cref="ConvertBitmapToOptimizedBytes"/>; null when the shell gives none.
    /// </summary>
    public static byte[]? GetThumbnailAsBytes(string fileName, ThumbnailSize size, short quality)
    {
        var factoryId = typeof(IShellItemImageFactory).GUID;
        if (SHCreateItemFromParsingName(fileName, IntPtr.Zero, ref factoryId, out var factory) != 0 || factory == null)
            return null;
        try
        {
            if (factory.GetImage(new NativeSize { Width = (int)size, Height = (int)size }, SiigbfResizeToFit, out var bitmapHandle) != 0)
                return null;
            try
            {
                using var bitmap = Image.FromHbitmap(bitmapHandle);
                return ConvertBitmapToOptimizedBytes(bitmap, quality);
            }
            finally
            {
                DeleteObject(bitmapHandle);
            }
        }
        finally
        {
            Marshal.ReleaseComObject(factory);
        }
    }

    /// <summary>
    /// The bitmap encoded small: PNG when it has transparent pixels (which JPEG would lose),
    /// otherwise JPEG at <paramref name="qualityPerc"/> (0 to 100).
    /// </summary>
    public static byte[] ConvertBitmapToOptimizedBytes(Bitmap bmp, int qualityPerc)
    {
        if (bmp == null)
            throw new ArgumentNullException(nameof(bmp));
        using var stream = new MemoryStream();
        if (Image.IsAlphaPixelFormat(bmp.PixelFormat))
        {
            bmp.Save(stream, ImageFormat.Png);
        }
        else
        {
            var jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            using var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)System.Math.Max(0, System.Math.Min(100, qualityPerc)));
            bmp.Save(stream, jpeg, parameters);
        }
        return stream.ToArray();
    }

    /// <summary>The encoded image (PNG, JPEG, ...) as a frozen WPF image, usable from any thread.</summary>
    public static BitmapSource ConvertBytesToThumbnailBitmapSource(byte[] bytes)
    {
        var image = new BitmapImage();
        using (var stream = new MemoryStream(bytes))
        {
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = stream;
            image.EndInit();
        }
        image.Freeze();
        return image;
    }

    /// <summary>The icon as a frozen WPF image.</summary>
    public static BitmapSource IconToBitmapSource(Icon icon)
    {
        var source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        source.Freeze();
        return source;
    }

    /// <summary>The shell's icon for the file, or for files of the extension when given an extension (".txt"); the caller disposes it.</summary>
    /// <exception cref="FileNotFoundException">The shell has no icon for it.</exception>
    public static Icon GetIcon(string pathOrExtension, IconSize size)
    {
        var isExtension = pathOrExtension.StartsWith(".", StringComparison.Ordinal) && pathOrExtension.IndexOfAny(new[] { '\\', '/' }) < 0;
        var flags = ShgfiIcon | (size == IconSize.Small ? ShgfiSmallIcon : ShgfiLargeIcon) | (isExtension ? ShgfiUseFileAttributes : 0);
        var info = new FileInfo();
        if (SHGetFileInfo(pathOrExtension, isExtension ? FileAttributeNormal : 0, ref info, (uint)Marshal.SizeOf(typeof(FileInfo)), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
            throw new FileNotFoundException($"The shell has no icon for '{pathOrExtension}'.", pathOrExtension);
        return NativeIcons.TakeIcon(info.hIcon);
    }

    /// <inheritdoc cref="GetIcon"/>
    public static BitmapSource GetIconAsBitmapSource(string pathOrExtension, IconSize size)
    {
        using var icon = GetIcon(pathOrExtension, size);
        return IconToBitmapSource(icon);
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct NativeSize
    {
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct FileInfo
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    [ComImport]
    [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IShellItemImageFactory
    {
        [PreserveSig]
        int GetImage(NativeSize size, int flags, out IntPtr bitmap);
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = true)]
    private static extern int SHCreateItemFromParsingName(string path, IntPtr bindContext, ref Guid interfaceId, [MarshalAs(UnmanagedType.Interface)] out IShellItemImageFactory factory);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref FileInfo info, uint infoSize, uint flags);

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr gdiObject);
}
