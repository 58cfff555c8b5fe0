using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Thumbnail building, scaling and encoding helpers; most methods swallow exceptions and return
    /// null or an unscaled copy instead of throwing.
    /// </summary>
    public static class ThumbnailAndIconUtilities
    {
        #region Constants

        public const string ThumbnailPropId = "17";

        public const string SummaryProprtySetId = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";

        #endregion Constants

        #region Member Variables

        /// <summary>
        /// Only these formats are scanned for alpha; any other format is always reported as opaque.
        /// </summary>
        private static readonly PixelFormat[] m_formatsWithAlpha =
            {
                PixelFormat.Alpha,
                PixelFormat.PAlpha,
                PixelFormat.Format32bppArgb,
                PixelFormat.Format32bppPArgb,
                PixelFormat.Format64bppArgb,
                PixelFormat.Format64bppPArgb
            };

        /// <summary>
        /// The encoder list is built on first use only and then reused for every call.
        /// </summary>
        private static readonly Lazy<Dictionary<string, ImageCodecInfo>> m_imgCodecInfoDict = new Lazy<Dictionary<string, ImageCodecInfo>>(CreateImageCodecInfoDictionary);

        #endregion Member Variables

        #region Methods

        /// <summary>
        /// The Bitmap from the shell is disposed here; only the encoded bytes are returned, or null
        /// when no thumbnail could be made.
        /// </summary>
        public static byte[] GetThumbnailAsBytes(string fileName, short maxDimensionSize, short quality)
        {
            using (var thumb = GenerateThumbnailFromOsShell(fileName, maxDimensionSize, quality, out byte[] bytes, out ImageFormat fmt))
            {
                return bytes;
            }
        }

        /// <summary>
        /// Scale the image and retain the aspect ratio. The max dimension, whether it be the height or the width will be maxDimension.
        /// The other dimension will have a value that is proportionate to the max dimension. The allowGrowth parameter indicates
        /// whether the image should be expanded, if its width and height are less than maxDimension. If you set maxDimension to less than zero
        /// or if you specify zero - then we will scale based on the original image's width and height.
        /// </summary>
        /// <param name="inImage"></param>
        /// <param name="maxDimension"></param>
        /// <param name="allowGrowth"></param>
        /// <returns></returns>
        public static Image ScaleImage(Image inImage, short maxDimension, bool allowGrowth)
        {
            return ScaleImage(inImage, maxDimension, allowGrowth, false);
        }

        public static byte[] ConvertBitmapToOptimizedBytes(Bitmap bmp, int qualityPerc)
        {
            return ConvertBitmapToOptimizedBytes(bmp, qualityPerc, out ImageFormat fmt);
        }

        /// <summary>
        /// Defaults to a 256 pixel bound with no enlargement.
        /// </summary>
        public static Image ConvertBytesToThumbnailImage(byte[] byteArray)
        {
            return ConvertBytesToThumbnailImage(byteArray, 256, false);
        }

        /// <summary>
        /// Returns null on null, empty or undecodable input; the data may be a WMF buffer with a
        /// header or any image format GDI+ can read.
        /// </summary>
        public static Image ConvertBytesToThumbnailImage(byte[] byteArray, short maxThumbnailDimension, bool allowGrowth)
        {
            if (byteArray == null || byteArray.Length == 0)
            {
                return null;
            }

            Image thumb = null;

            using (var memoryStream = new MemoryStream(byteArray))
            {
                using (var br = new BinaryReader(memoryStream))
                {
                    const int Wmf = 3;      // If the first INT32 in the buffer that we pass to CreateThumbnailData is 3, then it's a WMF buffer
                    const int WmfAdjusted = 14; // The Windows shell will actually adjust the buffer a bit and send you the buffer with 14 instead of 3 in the first INT32 position... So, we deal with it either way for safety sake.

                    // Fewer than four bytes makes this throw outside the try below, so the
                    // exception reaches the caller.
                    int firstIntValue = br.ReadInt32();
                    bool isWmf = firstIntValue == Wmf || firstIntValue == WmfAdjusted;

                    try
                    {
                        if (isWmf)
                        {
                            // Skip over the unnecessary INT16 values at the beginning of the buffer.
                            br.ReadInt16();

                            // Read the desired width and height that the Windows shell would like back to us.
                            short outputWidth = br.ReadInt16();
                            // Size comes from the header the shell writes; the metafile itself
                            // starts after the next INT16.
                            short outputHeight = br.ReadInt16();

                            // Moves the stream to the metafile data so the Metafile constructor
                            // reads from the right place.
                            br.ReadInt16();

                            // Only ever shrinks here; enlargement, if allowed, happens after the
                            // stream is closed.
                            AdjustThumbnailSize(ref outputWidth, ref outputHeight, maxThumbnailDimension, false);

                            // Metafile is not disposed here; only its thumbnail is kept.
                            thumb = new Metafile(br.BaseStream).GetThumbnailImage(outputWidth, outputHeight, GetThumbnailImageAbort, IntPtr.Zero);
                        }
                        else
                        {
                            // The INT32 read above moved the position, so rewind before decoding.
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            var streamImage = Image.FromStream(memoryStream, true, false);
                            // Throws for sides over 32767, which the empty catch turns into a null
                            // result.
                            short outputWidth = short.Parse(streamImage.Size.Width.ToString());
                            short outputHeight = short.Parse(streamImage.Size.Height.ToString());

                            AdjustThumbnailSize(ref outputWidth, ref outputHeight, maxThumbnailDimension, false);

                            thumb = streamImage.GetThumbnailImage(outputWidth, outputHeight, GetThumbnailImageAbort, IntPtr.Zero);
                        }
                    }
                    catch { }
                }
            }

            // Grows only when both sides are below the bound, e.g. 100x50 with bound 256 becomes
            // 256x128.
            if (thumb != null && allowGrowth && maxThumbnailDimension > 0 && thumb.Width < maxThumbnailDimension && thumb.Height < maxThumbnailDimension)
            {
                thumb = ScaleImage(thumb, maxThumbnailDimension, true);
            }

            return thumb;
        }

        /// <summary>
        /// Encodes as PNG when transparency is found, JPEG otherwise; fmt reports the choice and is
        /// null when bmp is null or encoding fails.
        /// </summary>
        public static byte[] ConvertBitmapToOptimizedBytes(Bitmap bmp, int qualityPerc, out ImageFormat fmt)
        {
            fmt = null;

            if (bmp == null)
            {
                return null;
            }

            byte[] bytes = null;

            try
            {
                // A Tag of true skips the transparency scan; any other Tag, including null, makes
                // the scan run.
                bool bmpMayHaveTransparency = !(bmp.Tag is bool _bmpWasScaled && _bmpWasScaled);

                bool hasTransparency;
                if (bmpMayHaveTransparency)
                {
                    hasTransparency = BitmapContainsTransparency(bmp);
                }
                else
                {
                    // In our API, a Bitmap that has been tagged as 'scaled' means that it is a temporarily
                    // produced bitmap, likely produced by the private method ScaleImage. Therefore, per our
                    // current logic inught not perform a transparency test (which is expensive) in this instance.
                    hasTransparency = false;
                }

                fmt = hasTransparency ? ImageFormat.Png : ImageFormat.Jpeg;

                // Save the image to a memory stream.
                using (MemoryStream ms = new MemoryStream())
                {
                    /*  The Image.Save method cannot save JPG files with higher compression rates.
                        However, what we need is in the following code, which will save stuff with
                        more compression / lesser quality. */
                    if (fmt == ImageFormat.Jpeg)
                    {
                        // Out-of-range quality falls back to 75; e.g. 150 or -1 give 75, while 0
                        // and 100 are kept.
                        long qp = qualityPerc >= 0 && qualityPerc <= 100 ? qualityPerc : 75;
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qp);

                        // Looked up by MIME type; a missing encoder gives null, which Save rejects
                        // and the catch turns into null bytes.
                        ImageCodecInfo info = GetImageCodecInfo("image/jpeg");

                        bmp.Save(ms, info, parameters);

                        bytes = ms.ToArray();
                    }
                    else
                    {
                        bmp.Save(ms, fmt);

                        bytes = ms.ToArray();
                    }
                }
            }
            catch
            {
                fmt = null;
            }

            return bytes;
        }

        // http://stackoverflow.com/questions/2427711/determine-if-bitmap-is-24-32-bit-from-clipboard-clipboardgetdataobject-getd
        // https://msdn.microsoft.com/en-us/library/system.drawing.imaging.pixelformat(v=vs.100).aspx
        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa912777(v=vs.85).aspx?cs-save-lang=1&cs-lang=cpp#code-snippet-3
        // http://stackoverflow.com/questions/11263636/c-sharp-getting-the-size-of-a-bmp-file-without-loading-it
        public static unsafe bool BitmapContainsTransparency(Bitmap bitmap)
        {
            if (bitmap == null) return false;

            bool transparency = false;
            // http://stackoverflow.com/questions/2425842/testing-the-pixelformat-of-an-image --to test for alpha (32bpp is original; 64bpp PARGB is premultiplied alpha
            if (m_formatsWithAlpha.Contains(bitmap.PixelFormat))
            {
                // http://stackoverflow.com/questions/11671390/c-sharp-how-to-check-if-an-image-is-really-transparent?lq=1
                var bmpdata = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format64bppArgb);
                byte* pixelcolors = (byte*)(bmpdata.Scan0);
                int count = bitmap.Width * bitmap.Height;
                transparency = false;
                int alphCount = 0;
                // Eight bytes per pixel; bytes 6 and 7 hold the 16 bit alpha channel.
                for (int i = 0; i < count * 8; i += 8)
                {
                    byte byte1 = pixelcolors[i + 6];
                    byte byte2 = pixelcolors[i + 7];

                    // Byte pair 0 and 32 is alpha 0x2000; any other value counts as transparent.
                    if (byte1 != 0 || byte2 != 32)
                    {
                        transparency = true;
                        alphCount += 1;
                        break;
                    }
                }
                // Not reached if the loop throws, so the bitmap stays locked in that case.
                bitmap.UnlockBits(bmpdata);
            }

            return transparency;
        }

        /// <summary>
        /// Always returns a new image, scaled or a clone of the input, and never the input itself;
        /// the Tag is true when the scan found no transparency, so encoding can skip a second scan.
        /// </summary>
        private static Image ScaleImage(Image inImage, short maxDimension, bool allowGrowth, bool forceScaling)
        {
            if (inImage == null) return null;

            bool imageMayHaveTransparency = false;
            Image img = null;
            try
            {
                // Get the image's original width and height
                short imgW = Convert.ToInt16(inImage.Width);
                short imgH = Convert.ToInt16(inImage.Height);

                #region Adjust Image Dimensions To Not Exceed The Max Dimension

                // A bound of zero or less becomes the longer side, so only growth could change the
                // size.
                if (maxDimension < 1)
                {
                    maxDimension = imgW > imgH ? imgW : imgH;
                }

                #endregion  Adjust Image Dimensions To Not Exceed The Max Dimension

                // forceScaling redraws even when the size is unchanged, so the result always
                // carries the Tag set below.
                if (forceScaling || AdjustThumbnailSize(ref imgW, ref imgH, maxDimension, allowGrowth))
                {
                    if (!BitmapContainsTransparency(inImage as Bitmap))
                    {
                        imageMayHaveTransparency = true;
                    }

                    // Create a new Bitmap and define its resolution
                    Bitmap RESIZEDIMAGE = new Bitmap(imgW, imgH, inImage.PixelFormat);
                    using (Graphics g = Graphics.FromImage(RESIZEDIMAGE))
                    {
                        // Now lets clear the image and make it transparent
                        g.Clear(Color.Transparent);
                        g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;

                        g.DrawImage(inImage, 0, 0, imgW, imgH);
                    }

                    img = RESIZEDIMAGE;
                    img.Tag = imageMayHaveTransparency;
                }
            }
            catch
            {
            }

            if (img == null)
            {
                // Clone is used so callers may dispose the result without touching the input.
                img = (Image)inImage.Clone();
                img.Tag = inImage.Tag;      // The clone operation drops the tag's value. For safety sake, we (re)set it here.
            }

            return img;
        }

        private static Bitmap GenerateThumbnailFromOsShell(string filename, short maxDimensionSize, short quality, out byte[] bytes, out ImageFormat fmt)
        {
            // Always asks the shell for 256x256; the requested size is applied later by
            // ScaleImage.
            Size sz = new Size(256, 256);
            Bitmap bmp = null;
            bytes = null;
            fmt = null;

            try
            {
                IntPtr hBitmap = (IntPtr)0;

                // We are going to ask the Windows shell by means of the following call.
                // First, we need an IShellItem based on the path of our item.
                Guid iidShellItem = new Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe");
                NativeMethods.IShellItem item;
                // On failure item may stay null; the cast below then yields null and the call on
                // it is skipped by the HResult check.
                int res = NativeMethods.SHCreateItemFromParsingName(filename, IntPtr.Zero, ref iidShellItem, out item);

                // Now, we cast the IShellItem to an IShellItemImageFactory.
                NativeMethods.IShellItemImageFactory imageFactory;
                imageFactory = (NativeMethods.IShellItemImageFactory)item;

                // Then, we may call GetImage on the IShellItemImageFactory.
                // See Remarks on https://msdn.microsoft.com/en-us/library/windows/desktop/bb761081(v=vs.85).aspx for detailed information.
                if (res == (int)NativeMethods.HResult.Ok)
                {
                    // BIGGERSIZEOK with THUMBNAILONLY: returns nothing instead of an icon when the
                    // file has no thumbnail.
                    if (imageFactory.GetImage(new NativeMethods.SIZE(sz.Width, sz.Height), NativeMethods.SIIGBF.SIIGBF_BIGGERSIZEOK | NativeMethods.SIIGBF.SIIGBF_THUMBNAILONLY, out hBitmap) == NativeMethods.HResult.Ok)
                    {
                        // FromHbitmap copies the pixels, so the handle can be deleted right after.
                        bmp = Image.FromHbitmap(hBitmap);
                    }
                }

                // It is important to call ReleseComObject and DeleteObject - otherwise we will have orphaned objects, which we do not want.
                if (item != null)
                {
                    Marshal.ReleaseComObject(item);
                }

                if (hBitmap != IntPtr.Zero)
                {
                    NativeMethods.DeleteObject(hBitmap);
                }

                if (bmp != null)
                {
                    // Let us determine whether we need to scale the image up or down to match the desired size, please.
                    bmp = ScaleImage(bmp, maxDimensionSize, false, true) as Bitmap;

                    // Since we've resized the image - we need to obtain the byte array with an adjusted 'Width' and 'Height'.
                    bytes = ThumbnailAndIconUtilities.ConvertBitmapToOptimizedBytes(bmp, quality, out fmt);

                    // The scaled bitmap is disposed once encoded; the bytes are decoded again so
                    // the returned image matches them.
                    bmp?.Dispose();

                    // If we did technically scale up or down - the returned thumbnail will reflect the size as well.
                    bmp = ThumbnailAndIconUtilities.ConvertBytesToThumbnailImage(bytes, maxDimensionSize, false) as Bitmap;
                }
            }
            catch { }  // Ignoring any exceptions because we want to return a non-null value, if possible.

            
            return bmp;
        }

        /// <summary>
        /// GDI+ never calls this, but GetThumbnailImage requires a callback.
        /// </summary>
        private static bool GetThumbnailImageAbort()
        {
            return false;
        }

        // Convert a given width and height such that the bounding box of the
        // adjusted width and height are within the bounding box of the max size.
        // Returns true if the requested width and height were adjusted.
        // Returns false if the requested dimensions were within the max size.
        private static bool AdjustThumbnailSize(ref short width, ref short height, short maxThumbnailDimension, bool allowGrowth)
        {
            // Post-condition: orginalWidth == width && originalHeight == height if false is returned, else
            //				   width & height will contain adjusted values.

            // If maxThumbnailDimension set to zero, this means we should not adjust the image 
            // at all. Just use the width and height values as is and return.
            if (maxThumbnailDimension <= 0)
            {
                return true;
            }

            short originalWidth = width;
            short originalHeight = height;

            // Is originalSize < desiredSize
            // otherwise - if desired is bigger - just adjust the radians to match
            //
            if (width <= maxThumbnailDimension && height <= maxThumbnailDimension)
            {
                if (allowGrowth)
                {
                    if (width > height)
                    {
                        float Radians = ((float)maxThumbnailDimension / width);
                        width = maxThumbnailDimension;
                        height = Convert.ToInt16(Math.Round(height * Radians, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        float Radians = ((float)maxThumbnailDimension / height);
                        width = Convert.ToInt16(Math.Round(width * Radians, 0, MidpointRounding.AwayFromZero));
                        height = maxThumbnailDimension;
                    }
                }
            }
            else if (width > height)
            {
                // Shrinks by the ratio of the longer side, e.g. 1000x500 with bound 250 gives
                // ratio 4 and 250x125.
                float Radians = (float)width / (float)maxThumbnailDimension;
                height = Convert.ToInt16(Math.Round(height / Radians, 0, MidpointRounding.AwayFromZero));
                width = maxThumbnailDimension;
            }
            else
            {
                float Radians = (float)height / (float)maxThumbnailDimension;
                width = Convert.ToInt16(Math.Round(width / Radians, 0, MidpointRounding.AwayFromZero));
                height = maxThumbnailDimension;
            }

            // A shrink that rounds back to the same size still counts as unchanged.
            return !(originalWidth == width && originalHeight == height);
        }
        #endregion Methods

        #region Image Mime Type Support

        private static Dictionary<string, ImageCodecInfo> CreateImageCodecInfoDictionary()
        {
            // ToDictionary throws if two encoders share a MIME type.
            return ImageCodecInfo.GetImageEncoders().ToDictionary(e => e.MimeType);
        }

        private static ImageCodecInfo GetImageCodecInfo(String mimeType)
        {
            ImageCodecInfo imageCodecInfo;

            // Unknown types return null instead of throwing.
            m_imgCodecInfoDict.Value.TryGetValue(mimeType, out imageCodecInfo);

            return imageCodecInfo;
        }

        #endregion Image Mime Type Support
        #region ThumbnailSize Enum

        public enum ThumbnailSize
        {
            Small_32,
            Medium_96,
            Large_256
        }

        #endregion ThumbnailSize Enum

        #region NativeMethods

        [SuppressUnmanagedCodeSecurity]
        internal static class NativeMethods
        {
            #region Enums

            // Items taken from: http://www.pinvoke.net/default.aspx/shell32/SHCreateItemFromParsingName.html
            internal enum SIGDN : uint
            {
                NORMALDISPLAY = 0,
                PARENTRELATIVEPARSING = 0x80018001,
                PARENTRELATIVEFORADDRESSBAR = 0x8001c001,
                DESKTOPABSOLUTEPARSING = 0x80028000,
                PARENTRELATIVEEDITING = 0x80031001,
                DESKTOPABSOLUTEEDITING = 0x8004c000,
                FILESYSPATH = 0x80058000,
                URL = 0x80068000
            }

            [Flags]
            internal enum SIIGBF
            {
                /// <summary>
                /// Shrink bitmap to fit specified size
                /// </summary>
                SIIGBF_RESIZETOFIT = 0x00,

                /// <summary>
                /// Return the image no matter how large the requested size is.
                /// </summary>
                SIIGBF_BIGGERSIZEOK = 0x01,

                SIIGBF_MEMORYONLY = 0x02,

                /// <summary>
                /// Return icon and not an item-specific image.
                /// </summary>
                SIIGBF_ICONONLY = 0x04,

                /// <summary>
                /// Return only if a thumbnail is available. Do not extract an icon if a thumbnail is not available.
                /// </summary>
                SIIGBF_THUMBNAILONLY = 0x08,

                SIIGBF_INCACHEONLY = 0x10
            }

            #endregion Enums

            #region Structs

            internal struct SIZE
            {
                public int cx;
                public int cy;
                public SIZE(int cx, int cy)
                {
                    this.cx = cx;
                    this.cy = cy;
                }
            }

            // The BITMAP structure defines the type, width, height, color format, and bit values of a bitmap. 
            [StructLayout(LayoutKind.Sequential)]
            public struct BITMAP
            {
                public int bmType;
                public int bmWidth;
                public int bmHeight;
                public int bmWidthBytes;
                public ushort bmPlanes;
                public ushort bmBitsPixel;
                public IntPtr bmBits;
            }

            #endregion Structs

            #region Interfaces

            // https://msdn.microsoft.com/en-us/library/windows/desktop/bb761081(v=vs.85).aspx

            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe")]
            internal interface IShellItem
            {
                void BindToHandler(IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)]Guid bhid, [MarshalAs(UnmanagedType.LPStruct)]Guid riid, out IntPtr ppv);
                void GetParent(out IShellItem ppsi);
                void GetDisplayName(SIGDN sigdnName, out IntPtr ppszName);
                void GetAttributes(uint sfgaoMask, out uint psfgaoAttribs);
                void Compare(IShellItem psi, uint hint, out int piOrder);
            };

            [ComImport]
            [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            internal interface IShellItemImageFactory
            {
                /// <summary>
                /// PreserveSig keeps the HRESULT as the return value, so failures are compared to
                /// HResult.Ok and not thrown as exceptions.
                /// </summary>
                [MethodImpl(MethodImplOptions.PreserveSig)]
                HResult GetImage([In][MarshalAs(UnmanagedType.Struct)] SIZE size, [In] SIIGBF flags, out IntPtr phbm);
            }

            #endregion Interfaces
            #region DLLImports

            [DllImport("gdi32", SetLastError = false, ExactSpelling = false, EntryPoint = "GetObject", CharSet = CharSet.Auto)]
            public static extern int GetObjectBitmap(IntPtr hObject, int nCount, ref BITMAP lpObject);

            /// <summary>
            /// http://www.pinvoke.net/default.aspx/shell32/SHCreateItemFromParsingName.html
            /// </summary>
            [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern int SHCreateItemFromParsingName([MarshalAs(UnmanagedType.LPWStr)] string path, IntPtr pbc, ref Guid riid, [MarshalAs(UnmanagedType.Interface)]out IShellItem shellItem);

            [DllImport("gdi32", SetLastError = false, ExactSpelling = false, EntryPoint = "DeleteObject", CharSet = CharSet.Auto)]
            internal static extern bool DeleteObject(IntPtr hObject);
            #endregion DLLImports

            #region HResult Constants
            internal enum HResult
            {
                Ok = 0x0000,
                False = 0x0001,
                InvalidArguments = unchecked((int)0x80070057),
                OutOfMemory = unchecked((int)0x8007000E),
                NoInterface = unchecked((int)0x80004002),
                Fail = unchecked((int)0x80004005),
                ElementNotFound = unchecked((int)0x80070490),
                TypeElementNotFound = unchecked((int)0x8002802B),
                NoObject = unchecked((int)0x800401E5),
                Win32ErrorCanceled = 1223,
                Canceled = unchecked((int)0x800704C7),
                ResourceInUse = unchecked((int)0x800700AA),
                AccessDenied = unchecked((int)0x80030005)
            }
            #endregion HResult Constants
        }

        #endregion NativeMethods

    }

}
