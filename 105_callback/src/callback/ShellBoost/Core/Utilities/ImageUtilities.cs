/*
 * Converts GDI bitmap handles into GDI+ bitmaps, loads icons from embedded resources, resizes
 * images with letterboxing, and writes multi-image .ico files whose entries hold PNG data.
 * GetBitmap tries a raw 32-bit DIB copy through GetDIBits so the alpha channel survives, and falls
 * back to Image.FromHbitmap when allowed. The SaveAsIcon overloads all lead to
 * SaveAsIcon(IEnumerable<Image>, Stream), which caps every image at MaxIconSize through
 * ResizeForIcon and the ResizeImage(Image, Image) drawing routine before WriteIcons emits the
 * file. Images created along the way are disposed after writing; images passed in by the caller
 * are not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    public static class ImageUtilities
    {
        #region icons

        /// <summary>
        /// Largest icon side the ICO directory can describe: its width and height fields are single
        /// bytes in which 0 stands for 256 (see WriteIcons).
        /// </summary>
        public const int MaxIconSize = 256; // 256 is huge for a thumbnail...

        private enum DIB_COLORS : int
        {
            DIB_RGB_COLORS = 0, // color table in RGBs
            DIB_PAL_COLORS = 1, // color table in palette indices
            DIB_PAL_INDICES = 2, // No color table indices into surface palette
        }

        /// <summary>
        /// Mirrors the Win32 BITMAPINFOHEADER field for field; sequential layout keeps the 40-byte
        /// native order that GetDIBits reads and fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        /// <summary>
        /// The header plus one 32-bit slot for a color table entry; this is the structure that both
        /// GetDIBits calls in GetBitmapX fill.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFO
        {
            public BITMAPINFOHEADER bmiHeader;
            public int bmiColors0;
        }

        [DllImport("gdi32")]
        private static extern int GetDIBits(IntPtr hdc, IntPtr hbm, int start, int cLines, IntPtr lpvBits, ref BITMAPINFOHEADER lpbmi, DIB_COLORS usage);

        [DllImport("gdi32")]
        private static extern int GetDIBits(IntPtr hdc, IntPtr hbm, int start, int cLines, IntPtr lpvBits, ref BITMAPINFO lpbmi, DIB_COLORS usage);

        [DllImport("gdi32")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32", SetLastError = true)]
        private static extern bool DeleteDC(IntPtr hdc);

        /// <remarks>
        /// Alternatively, see http://stackoverflow.com/questions/8677980/convert-bitmapsource-to-bitmap.
        /// And http://stackoverflow.com/questions/22803713/how-image-convertyourbitmap-bitmapstream-produces-an-invalid-format-exception-o.
        /// Other way is via Marshal.CopyTo() methods... Complicated.
        /// </remarks>
        public static Bitmap GetBitmap(IntPtr bitmapHandle, bool fallback = true)
        {
            // A null handle is rejected before either path is tried. With fallback on, any
            // exception from the DIB path is swallowed, including NotSupportedException for
            // bitmaps that are not 32-bit. The handle then goes through Image.FromHbitmap, which
            // yields a bitmap without the alpha channel.
            if (bitmapHandle == IntPtr.Zero) throw new ArgumentException(null, nameof(bitmapHandle));

            // no fallback = be strict
            if (!fallback)
                return GetBitmapX(bitmapHandle, fallback);

            // with fallback, if something goes wrong, use .FromHbitmap
            try
            {
                return GetBitmapX(bitmapHandle, fallback);
            }
            catch
            {
                return Image.FromHbitmap(bitmapHandle);
            }
        }

        // see https://stackoverflow.com/questions/18297288/not-an-argb-image-image-formatundefined
        // transparent bitmaps do not come with an alpha channel and need to be extracted from DIB
        // and so this supports only 32 bits per pixel (so, images coming FROM icons? and shell extensions?)
        private static Bitmap GetBitmapX(IntPtr bitmapHandle, bool fallback)
        {
            // we need a device context
            // we can get one from the desktop
            var screen = CreateCompatibleDC(IntPtr.Zero);

            // GetDIBits needs a DC compatible with the screen (null handle) to resolve the
            // bitmap's format. The DC is deleted in the finally on every path, including the
            // returns from the fallback branches.
            try
            {
                // get the width/height from the bitmapInfo
                var bitmapInfo = new BITMAPINFO();
                // biSize is set to the size of the whole BITMAPINFO, the header plus the one color
                // slot, as Marshal computes it for this struct.
                bitmapInfo.bmiHeader.biSize = Marshal.SizeOf(bitmapInfo);

                // First pass: zero scan lines and a null bits pointer make GetDIBits fill
                // bitmapInfo with the bitmap's width, height and bit depth without copying any
                // pixels.
                var ok = GetDIBits(screen, bitmapHandle, 0, 0, IntPtr.Zero, ref bitmapInfo, DIB_COLORS.DIB_RGB_COLORS);
                if (ok == 0)
                {
                    if (fallback) return Image.FromHbitmap(bitmapHandle);
                    throw new ArgumentException(null, nameof(bitmapHandle));
                }

                // Only plain 32-bit, single-plane bitmaps with no color table can be copied byte
                // for byte into a Format32bppArgb buffer. Anything else is rejected, and GetBitmap
                // turns that into the FromHbitmap fallback when allowed.
                if (bitmapInfo.bmiHeader.biBitCount != 32 || bitmapInfo.bmiHeader.biPlanes != 1 || bitmapInfo.bmiHeader.biClrImportant != 0 || bitmapInfo.bmiHeader.biClrUsed != 0)
                    throw new NotSupportedException("This method only supports 32 bits-per-pixel images.");

                // Pixels are written straight into this bitmap's locked buffer, so its row layout
                // must match what GetDIBits produces.
                var image = new Bitmap(bitmapInfo.bmiHeader.biWidth, bitmapInfo.bmiHeader.biHeight, PixelFormat.Format32bppArgb);
                var imageData = image.LockBits(new Rectangle(0, 0, bitmapInfo.bmiHeader.biWidth, bitmapInfo.bmiHeader.biHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                try
                {
                    // A 32-bit row is width*4 bytes, which is already a multiple of four, so the
                    // DIB row size equals the GDI+ stride and the lines land in Scan0 with no
                    // padding fix-up. Example: a bitmap 48 pixels wide has 192-byte rows on both
                    // sides.
                    var height = Math.Abs(bitmapInfo.bmiHeader.biHeight);
                    // GDI+ stores rows top-down while a positive DIB height means bottom-up, so
                    // forcing the sign keeps the copied image upright whatever sign the first pass
                    // reported.
                    bitmapInfo.bmiHeader.biHeight = -height; // negative = scan top-to-bottom

                    // Second pass: copies height scan lines, alpha bytes included, directly into
                    // the locked buffer.
                    ok = GetDIBits(screen, bitmapHandle, 0, height, imageData.Scan0, ref bitmapInfo, DIB_COLORS.DIB_RGB_COLORS);
                    if (ok == 0)
                    {
                        if (fallback) return Image.FromHbitmap(bitmapHandle);
                        throw new ArgumentException(null, nameof(bitmapHandle));
                    }
                }
                finally
                {
                    // Unlocking commits the written pixels, and it also runs when the copy fails
                    // and the fallback result is returned instead.
                    image.UnlockBits(imageData);
                }

                return image;
            }
            finally
            {
                DeleteDC(screen);
            }
        }

        /// <summary>
        /// Mirrors the Win32 BITMAP structure. bmBits is pointer-sized, so Marshal.SizeOf gives the
        /// native size for the running process, and GetObject uses that size to decide what to
        /// fill.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public short bmPlanes;
            public short bmBitsPixel;
            public IntPtr bmBits;
        }

        [DllImport("gdi32")]
        private static extern int GetObject(IntPtr hObject, int nSize, ref BITMAP bm);

        public static Size GetBitmapSize(IntPtr bitmapHandle)
        {
            if (bitmapHandle == IntPtr.Zero) throw new ArgumentException(null, nameof(bitmapHandle));

            var bmp = new BITMAP();
            // GetObject fills bmp with the bitmap's description; only the width and height are
            // read back.
            GetObject(bitmapHandle, Marshal.SizeOf(bmp), ref bmp);

            return new Size(bmp.bmWidth, bmp.bmHeight);
        }

        #endregion

        #region Icon

        /// <summary>
        /// GetCallingAssembly resolves here to the assembly that called this overload, so the
        /// resource is looked up in the caller's assembly.
        /// </summary>
        public static Icon ExtractIcon(string name) => ExtractIcon(Assembly.GetCallingAssembly(), name);

        public static Icon ExtractIcon(Assembly assembly, string name)
        {
            // A null assembly means the caller's assembly, the same as in the one-argument
            // overload.
            if (assembly == null) assembly = Assembly.GetCallingAssembly();

            // name is the full manifest resource name. A missing resource yields a null stream,
            // which is reported as ShellBoostException SHB0017 with the assembly's full name.
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null) throw new ShellBoostException($"SHB0017: Cannot find stream '{name}' in assembly '{assembly.FullName}'.");
                return new Icon(stream);
            }
        }

        #endregion

        #region Resize

        /// <summary>
        /// Both helpers pass only one side, and ResizeImage derives the other side from the aspect
        /// ratio.
        /// </summary>
        public static Bitmap ResizeImageByHeight(Image image, int height) => ResizeImage(image, null, height);

        public static Bitmap ResizeImageByWidth(Image image, int width) => ResizeImage(image, width, null);

        public static Bitmap ResizeImage(Image image, int? width, int? height)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            // At least one side is required; with neither there is nothing to derive the other
            // from.
            if (width == null && height == null) throw new ArgumentException(null, nameof(width));

            int w, h;
            if (width != null)
            {
                w = width.Value;
                // The missing side keeps the aspect ratio using integer division, which truncates:
                // 300x200 at width 100 gives h = 200*100/300 = 66. When both sides are given they
                // are used as is, and ResizeImage(Image, Image) letterboxes the picture inside
                // them.
                h = height ?? (image.Height * w / image.Width);
            }
            else
            {
                h = height.Value;
                w = width ?? (image.Width * h / image.Height);
            }

            // The new bitmap takes the source's resolution before the source is drawn into it.
            Bitmap resizedImage = new Bitmap(w, h);
            resizedImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            ResizeImage(image, resizedImage);
            return resizedImage;
        }

        public static void ResizeImage(Image source, Image target)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (target == null) throw new ArgumentNullException(nameof(target));

            using (var graphics = Graphics.FromImage(target))
            {
                // SourceCopy writes source pixels, alpha included, over the target instead of
                // blending them with what is already there.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // TileFlipXY mirrors the source beyond its edges, so bicubic sampling at the
                    // border reads edge pixels instead of transparent ones and no faint halo
                    // appears around the result.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);

                    Rectangle destRect;

                    // The source side that limits the fit fills the target and the other side is
                    // centred. For example, 300x200 into 256x256 gives a height of 256*200/300 =
                    // 170 at y = (256-170)/2 = 43.
                    if ((long)source.Height * target.Width > (long)source.Width * target.Height)
                    {
                        // The test compares aspect ratios by cross-multiplying in long arithmetic
                        // so that large dimensions cannot overflow. Here the source is relatively
                        // taller, so its height fills the target and its width shrinks and is
                        // centred: 200x300 into 256x256 gives width 170 at x = 43.
                        var sourceWidth = target.Height * source.Width / source.Height;
                        destRect = new Rectangle((target.Width - sourceWidth) / 2, 0, sourceWidth, target.Height);
                    }
                    else
                    {
                        // Equal ratios also land here and give a rectangle covering the whole
                        // target.
                        var sourceHeight = target.Width * source.Height / source.Width;
                        destRect = new Rectangle(0, (target.Height - sourceHeight) / 2, target.Width, sourceHeight);
                    }

                    // resize to the height / width
                    graphics.DrawImage(source, destRect, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// A null size list keeps the image's own size unless it exceeds MaxIconSize.
        /// </summary>
        public static void SaveAsIcon(Image image, string filePath) => SaveAsIcon(image, filePath, (IEnumerable<int>)null);

        public static void SaveAsIcon(Image image, string filePath, int size) => SaveAsIcon(image, filePath, new[] { size });

        public static void SaveAsIcon(Image image, string filePath, IEnumerable<int> sizes)
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));

            IOUtilities.FileCreateDirectory(filePath, true);
            // FileMode.Create replaces any existing file, and FileShare.Read lets others read the
            // file while it is being written.
            using (var iconFileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                SaveAsIcon(image, iconFileStream, sizes);
            }
        }

        public static void SaveAsIcon(Image image, Stream stream, int size) => SaveAsIcon(image, stream, new[] { size });

        public static void SaveAsIcon(Image image, Stream stream, IEnumerable<int> sizes)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            if (sizes != null)
            {
                foreach (var size in sizes)
                {
                    // Every size is checked before any resized image is created, so an
                    // out-of-range entry fails with nothing to dispose. Valid sizes run from 1 to
                    // 256.
                    if (size <= 0 || size > MaxIconSize) throw new ArgumentException(null, nameof(sizes));
                }
            }

            var disposables = new List<Image>();
            var images = new List<Image>();

            if (sizes != null)
            {
                foreach (var size in sizes)
                {
                    // Each requested size gives a square size-by-size bitmap, with non-square
                    // sources letterboxed. Duplicate sizes produce duplicate entries, and an empty
                    // list produces an icon with no images.
                    var resizedImage = ResizeForIcon(image, size);
                    images.Add(resizedImage);
                    disposables.Add(resizedImage);
                }
            }
            else
            {
                // Without sizes, an image over 256 on either side becomes a 256x256 square.
                // Smaller images go in unchanged and may stay non-square.
                if (image.Width > MaxIconSize || image.Height > MaxIconSize)
                {
                    var resizedImage = ResizeForIcon(image, MaxIconSize);
                    images.Add(resizedImage);
                    disposables.Add(resizedImage);
                }
                else
                {
                    // The caller's image goes into images but not into disposables, so it is never
                    // disposed here.
                    images.Add(image);
                }
            }

            try
            {
                // Everything passed on is already within MaxIconSize, so the next overload does no
                // further resizing.
                SaveAsIcon(images, stream);
            }
            finally
            {
                // Only bitmaps created in this method are disposed. A failing Dispose is ignored
                // so the rest still get released and any exception from writing is not replaced.
                foreach (var pi in disposables)
                {
                    try
                    {
                        pi.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        public static void SaveAsIcon(IEnumerable<Image> images, string filePath)
        {
            if (images == null) throw new ArgumentNullException(nameof(images));
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));

            IOUtilities.FileCreateDirectory(filePath, true);
            using (var iconFileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                SaveAsIcon(images, iconFileStream);
            }
        }

        public static void SaveAsIcon(IEnumerable<Image> images, Stream stream)
        {
            if (images == null) throw new ArgumentNullException(nameof(images));
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var disposables = new List<Image>();
            var all = new List<Image>();

            // The images are enumerated once into all, so WriteIcons can count and walk them
            // several times without re-running a lazy sequence.
            foreach (var image in images)
            {
                // icons ultimately rely on HICON, so are restricted to a max size of 256
                // if the provided image is larger, we resize it down, with a quality setting
                if (image.Width > MaxIconSize || image.Height > MaxIconSize)
                {
                    var resizedImage = ResizeForIcon(image, MaxIconSize);
                    all.Add(resizedImage);
                    disposables.Add(resizedImage);
                }
                else
                {
                    all.Add(image);
                }
            }

            try
            {
                WriteIcons(stream, all);
            }
            finally
            {
                foreach (var pi in disposables)
                {
                    try
                    {
                        pi.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        private static Bitmap ResizeForIcon(Image source, int size)
        {
            // Sizes above 256 are clamped rather than rejected. The result is always square, with
            // the source letterboxed by ResizeImage.
            if (size > MaxIconSize) size = MaxIconSize;
            Bitmap resizedImage = new Bitmap(size, size);
            resizedImage.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            ResizeImage(source, resizedImage);
            return resizedImage;
        }

        /// <remarks>
        /// http://blogs.msdn.com/b/oldnewthing/archive/2010/10/01/10071529.aspx
        /// </remarks>
        private static void WriteIcons(Stream iconFileStream, IEnumerable<Image> images)
        {
            // widthOffsets holds the stream position of each directory entry's size and offset
            // fields. pixelSizes and pixelOffsets are filled, in the same order, while the PNG
            // data is written, and are then patched back into those positions.
            var widthOffsets = new List<long>();
            var pixelSizes = new List<int>();
            var pixelOffsets = new List<int>();

            // Disposing the BinaryWriter also closes iconFileStream, so the caller's stream is
            // closed once this returns. BinaryWriter writes primitive values straight to the
            // stream, which keeps iconFileStream.Position in step with what has been written.
            using (var iw = new BinaryWriter(iconFileStream))
            {
                // Header:
                iw.Write((short)0); // reserved
                iw.Write((short)1); // type=ICON
                // The count is a 16-bit field. The file layout is a 6-byte header, then 16 bytes
                // per image entry, then the image data.
                iw.Write((short)images.Count()); // number of images

                // Image headers:
                foreach (var image in images)
                {
                    // https://en.wikipedia.org/wiki/BMP_file_format#DIB_header_.28bitmap_information_header.29
                    // both fields are BYTE
                    // "If set to zero, the width is 256 pixels"
                    iw.Write(image.Width == MaxIconSize ? (byte)0 : (byte)image.Width); // width
                    // Sizes here are at most 256, so the byte cast fits and 256 is written as 0.
                    iw.Write(image.Height == MaxIconSize ? (byte)0 : (byte)image.Height); // height
                    iw.Write((byte)0); // number of colors
                    iw.Write((byte)0); // reserved

                    iw.Write((short)1); // color planes
                    // Every entry declares one plane and 32 bits per pixel, whatever the image's
                    // own pixel format.
                    iw.Write((short)32); // bits per pixel

                    // save the position where the image size and data offset must be written.
                    // will need to seek there later to write these values. i want to keep the
                    // loop and the duplication of code low, so get something in place for now...
                    widthOffsets.Add(iconFileStream.Position);

                    // These placeholders keep each entry at 16 bytes. With the stream starting at
                    // 0 and two images, the entries sit at 6 and 22, their size fields at 14 and
                    // 30, and the first image data at 6 + 2*16 = 38.
                    iw.Write(0); // image size = assume empty for now
                    iw.Write(0); // data offset = assume empty for now
                }

                // Image data:
                foreach (Image image in images)
                {
                    // get the offset and store it, for later
                    long offset = iconFileStream.Position;
                    // The absolute stream position becomes the entry's data offset, cast to the
                    // 32-bit field.
                    pixelOffsets.Add((int)offset);

                    // use a safe stream so that it does not close iconFileStream,
                    // ImageFormat.Png calls Image.Save(...) which closes the stream, and we still need
                    // the stream to save other images... and could not write to a closed stream...
                    var ns = new ImageSafeStream(iconFileStream);
                    // Each entry stores a complete PNG file rather than BMP-style bitmap data.
                    image.Save(ns, ImageFormat.Png);

                    // get and store the length
                    int length = (int)(iconFileStream.Position - offset);
                    // The length is the number of bytes the PNG encoder wrote, measured on the
                    // underlying stream.
                    pixelSizes.Add(length);
                }

                // go back to write data offsets and sizes
                for (int i = 0; i < widthOffsets.Count; i++)
                {
                    // Patching needs a seekable stream, and it leaves the stream positioned after
                    // the last directory entry, not at the end of the data.
                    iconFileStream.Seek(widthOffsets[i], SeekOrigin.Begin);
                    iw.Write(pixelSizes[i]);
                    iw.Write(pixelOffsets[i]);
                }
            }
        }

        /// <summary>
        /// A write-only view of the icon stream that starts at its current position. Position and
        /// Length are reported relative to InitialPosition, so the encoder sees its output starting
        /// at 0. Dispose is not overridden, so disposing or closing the wrapper leaves the inner
        /// stream open.
        /// </summary>
        private class ImageSafeStream : Stream
        {
            public ImageSafeStream(Stream stream)
            {
                Stream = stream;
                // Captured once; every relative position is measured from here.
                InitialPosition = Stream.Position;
            }

            public Stream Stream { get; private set; }
            public long InitialPosition { get; private set; }

            public override bool CanRead => Stream.CanRead;
            public override bool CanSeek => Stream.CanSeek;
            public override bool CanWrite => Stream.CanWrite;
            public override long Length => Stream.Length - InitialPosition;

            public override long Position
            {
                get => Stream.Position - InitialPosition;
                // Setting Position moves the inner stream, offset by InitialPosition.
                set => Stream.Position = InitialPosition + value;
            }

            public override void Flush()
            {
                Stream.Flush();
            }

            public override void SetLength(long value)
            {
                // SetLength is translated the same way, so truncating to n keeps the bytes before
                // InitialPosition.
                Stream.SetLength(value + InitialPosition);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                Stream.Write(buffer, offset, count);
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Reading and seeking are refused; only writes, flushes, Position and SetLength
                // reach the inner stream.
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }
}
