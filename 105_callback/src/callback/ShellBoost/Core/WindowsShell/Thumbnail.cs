using callback.ShellBoost.Core.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Represents a shell thumbnail.
    /// </summary>
    public sealed partial class Thumbnail
    {
        private ShellN.ISharedBitmap _bitmap;

        /// <summary>
        /// Initializes a new instance of the <see cref="Thumbnail"/> class.
        /// </summary>
        /// <param name="id">The thumbnail Id.</param>
        /// <param name="flags">The cache flags.</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="requestedSize">The requested size.</param>
        private Thumbnail(Guid id, WTS_CACHEFLAGS flags, ShellN.ISharedBitmap bitmap, int requestedSize)
        {
            this.Id = id;
            this.CacheFlags = flags;
            _bitmap = bitmap;
            this.RequestedSize = requestedSize;
        }

        /// <summary>
        /// Gets the native shared bitmap.
        /// </summary>
        /// <value>
        /// The native object.
        /// </value>
        [Browsable(false)]
        public object NativeObject => _bitmap;

        /// <summary>
        /// Gets the thumbnail Id.
        /// </summary>
        /// <value>
        /// The thumbnail Id.
        /// </value>
        public Guid Id { get; }

        /// <summary>
        /// Gets the cache flags.
        /// </summary>
        /// <value>
        /// The cache flags.
        /// </value>
        public WTS_CACHEFLAGS CacheFlags { get; }

        /// <summary>
        /// Gets the requested size.
        /// </summary>
        /// <value>
        /// The requested size.
        /// </value>
        public int RequestedSize { get; }

        /// <summary>
        /// Gets the implemented width.
        /// </summary>
        /// <value>
        /// The implemented width.
        /// </value>
        public int Width
        {
            get
            {
                ShellN.ISharedBitmap bitmap = LoadBitmap();
                // Returns 0 when no bitmap could be loaded, so 0 means either unavailable or an
                // empty image.
                if (bitmap == null)
                    return 0;
                ShellN.tagSIZE size;
                // Each access re-reads the size from the shared bitmap instead of caching it.
                bitmap.GetSize(out size);
                return size.cx;
            }
        }

        /// <summary>
        /// Gets the implemented height.
        /// </summary>
        /// <value>
        /// The implemented height.
        /// </value>
        public int Height
        {
            get
            {
                ShellN.ISharedBitmap bitmap = LoadBitmap();
                if (bitmap == null)
                    return 0;
                ShellN.tagSIZE size;
                bitmap.GetSize(out size);
                return size.cy;
            }
        }

        /// <summary>
        /// Gets the type of the alpha channel.
        /// </summary>
        /// <value>
        /// The type of the alpha channel.
        /// </value>
        public WTS_ALPHATYPE AlphaType
        {
            get
            {
                ShellN.ISharedBitmap bitmap = LoadBitmap();
                // WTSAT_UNKNOWN doubles as the value returned when no bitmap could be loaded.
                if (bitmap == null)
                    return WTS_ALPHATYPE.WTSAT_UNKNOWN;
                WTS_ALPHATYPE type;
                bitmap.GetFormat(out type);
                return type;
            }
        }

        /// <summary>
        /// Gets the bitmap handle.
        /// </summary>
        /// <param name="throwOnError"><c>true</c> if an exception should be thrown in case of error; otherwise <c>false</c>.</param>
        /// <returns>The bitmap handle or <c>IntPtr.Zero</c> if there is no bitmap and <paramref name="throwOnError"/> is <c>false</c>.</returns>
        public IntPtr GetBitmapHandle(bool throwOnError = true)
        {
            ShellN.ISharedBitmap bitmap = LoadBitmap();
            if (bitmap == null)
                return IntPtr.Zero;
            IntPtr bitmapHandle;
            // With throwOnError false a failing call may still return whatever the out parameter
            // holds, normally IntPtr.Zero.
            bitmap.GetSharedBitmap(out bitmapHandle).ThrowOnError(throwOnError);
            return bitmapHandle;
        }

        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <param name="throwOnError"><c>true</c> if an exception should be thrown in case of error; otherwise <c>false</c>.</param>
        /// <returns>The bitmap or <c>null</c> if there is no bitmap and <paramref name="throwOnError"/> is <c>false</c>.</returns>
        public System.Drawing.Bitmap GetBitmap(bool throwOnError = true)
        {
            IntPtr hbitmap = GetBitmapHandle(throwOnError);
            if (hbitmap == IntPtr.Zero)
                return null;
            // The handle comes from the shared bitmap, which still owns it; the GDI+ bitmap is
            // created from it rather than taking ownership.
            return ImageUtilities.GetBitmap(hbitmap, true);
        }

        /// <summary>
        /// Gets the <see cref="ImageSource"/>.
        /// </summary>
        /// <param name="rect">The size of the area to draw.</param>
        /// <param name="sizeOptions">The bitmap size options.</param>
        /// <param name="throwOnError"><c>true</c> if an exception should be thrown in case of error; otherwise <c>false</c>.</param>
        /// <returns>The <see cref="ImageSource"/> object or <c>null</c> if there is no image.</returns>
        public ImageSource GetImageSource(Int32Rect? rect = null, BitmapSizeOptions sizeOptions = null, bool throwOnError = true)
        {
            IntPtr hbitmap = GetBitmapHandle(throwOnError);
            if (hbitmap == IntPtr.Zero)
                return null;
            // An empty rectangle means the whole bitmap is used; sizeOptions is passed through as
            // given, even when null.
            return Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, rect ?? Int32Rect.Empty, sizeOptions);
        }

        private ShellN.ISharedBitmap LoadBitmap()
        {
            // The bitmap is fetched lazily on first use and then kept for the lifetime of this
            // instance, so a preloaded bitmap never triggers a second lookup.
            if (_bitmap == null)
            {
                ShellN.IThumbnailCache provider = (ShellN.IThumbnailCache)(object)new LocalThumbnailCache();
                // The cache writes an interface pointer into this buffer, so it is sized for one
                // pointer and freed in the finally block whatever the outcome.
                IntPtr bitmapIntPtr = Marshal.AllocCoTaskMem(IntPtr.Size);
                try
                {
                    WTS_CACHEFLAGS cacheFlags;
                    ShellN.HRESULT result = provider.GetThumbnailByID(Id, RequestedSize, bitmapIntPtr, out cacheFlags);
                    // Any result other than S_OK, including success codes such as S_FALSE, is
                    // treated as no bitmap; _bitmap stays null so the next access tries the cache
                    // again.
                    if (result != ShellN.HRESULT.S_OK)
                        return null;
                    IntPtr bitmapHandle = Marshal.ReadIntPtr(bitmapIntPtr);
                    if (bitmapHandle != IntPtr.Zero)
                    {
                        // A cast that fails leaves _bitmap null, so the lookup is repeated on each
                        // later call rather than cached as a failure.
                        _bitmap = Marshal.GetObjectForIUnknown(bitmapHandle) as ShellN.ISharedBitmap;
                        Marshal.Release(bitmapHandle);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bitmapIntPtr);
                }
            }
            return _bitmap;
        }

        /// <summary>
        /// Gets the thumbnail given its ID.
        /// </summary>
        /// <param name="id">The thumbnail ID.</param>
        /// <param name="size">The size hint of the thumbnail.</param>
        /// <param name="preloadBitmap"><c>true</c> to preload the bitmap.</param>
        /// <param name="throwOnError"><c>true</c> if an exception should be thrown in case of error; otherwise <c>false</c>.</param>
        /// <returns>The <see cref="Thumbnail"/> object or <c>null</c> if there is no cached thumbnail.</returns>
        public static Thumbnail Get(Guid id, int size = 0, bool preloadBitmap = false, bool throwOnError = true)
        {
            ShellN.IThumbnailCache provider = (ShellN.IThumbnailCache)(object)new LocalThumbnailCache();

            // When preloadBitmap is false the pointer stays zero, so the cache is asked only
            // whether the thumbnail exists and returns its flags without extracting a bitmap.
            IntPtr ptr = IntPtr.Zero;
            if (preloadBitmap)
            {
                ptr = Marshal.AllocCoTaskMem(IntPtr.Size);
            }
            try
            {
                WTS_CACHEFLAGS cacheFlags;
                // With throwOnError false a failing HRESULT comes back as its value, so any
                // non-zero code, success codes included, yields null instead of a Thumbnail.
                int result = provider.GetThumbnailByID(id, size, ptr, out cacheFlags).ThrowOnError(throwOnError);
                if (result != 0)
                    return null;
                ShellN.ISharedBitmap bitmap = null;
                if (ptr != IntPtr.Zero)
                {
                    IntPtr bitmapHandle = Marshal.ReadIntPtr(ptr);
                    if (bitmapHandle != IntPtr.Zero)
                    {
                        bitmap = Marshal.GetObjectForIUnknown(bitmapHandle) as ShellN.ISharedBitmap;
                        Marshal.Release(bitmapHandle);
                    }
                }
                // The bitmap may be null here even on success; LoadBitmap fetches it by Id later
                // using the same size hint.
                return new Thumbnail(id, cacheFlags, bitmap, size);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
        }

        /// <summary>
        /// Gets the thumbnail given the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="size">The size hint of the thumbnail.</param>
        /// <param name="flags">A combination of the <see cref="WTS_FLAGS"/> flags.</param>
        /// <param name="preloadBitmap"><c>true</c> to preload the bitmap.</param>
        /// <param name="throwOnError"><c>true</c> if an exception should be thrown in case of error; otherwise <c>false</c>.</param>
        /// <returns>The <see cref="Thumbnail"/> object or <c>null</c> if there is no cached thumbnail.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
        public static Thumbnail Get(Item item, int size = 0, WTS_FLAGS flags = WTS_FLAGS.WTS_NONE, bool preloadBitmap = false, bool throwOnError = true)
        {
            // Checked before creating the cache object so a null item never reaches the COM call.
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            ShellN.IThumbnailCache provider = (ShellN.IThumbnailCache)(object)new LocalThumbnailCache();

            IntPtr ptr = IntPtr.Zero;
            if (preloadBitmap)
            {
                ptr = Marshal.AllocCoTaskMem(IntPtr.Size);
            }
            try
            {
                WTS_CACHEFLAGS cacheFlags;
                Guid id;
                // The Id returned here is what LoadBitmap later uses to fetch the bitmap by Id
                // when it was not preloaded.
                int result = provider.GetThumbnail(item._item, size, flags, ptr, out cacheFlags, out id).ThrowOnError(throwOnError);
                // Any non-zero result, including success codes that are not S_OK, returns null.
                if (result != 0)
                    return null;
                ShellN.ISharedBitmap bitmap = null;
                if (ptr != IntPtr.Zero)
                {
                    IntPtr bitmapHandle = Marshal.ReadIntPtr(ptr);
                    if (bitmapHandle != IntPtr.Zero)
                    {
                        bitmap = Marshal.GetObjectForIUnknown(bitmapHandle) as ShellN.ISharedBitmap;
                        Marshal.Release(bitmapHandle);
                    }
                }
                // The instance keeps the original size hint, so a later lazy load asks the cache
                // for the same size.
                return new Thumbnail(id, cacheFlags, bitmap, size);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
        }
    }
}
