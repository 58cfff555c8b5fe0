/*
 * Supplies small images from two sources: bitmaps embedded in the Windows Forms assembly, cached
 * by case-insensitive name, and shell stock icons fetched through SHGetStockIconInfo. Every
 * stock-icon path goes through GetStockIconHandle, and the variants that return images copy the
 * icon's pixels and then destroy the native handle. StockImages builds one shared 32-bit ImageList
 * of stock icons on first access, and AddToStockImages appends further images after them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace callback.ShellBoost.Core.Utilities
{
	public static class StockIcon
	{
		/// <summary>
		/// Each name is loaded once, and the same Bitmap instance is handed to every caller, so
		/// disposing a returned bitmap affects all later callers of that name.
		/// </summary>
		private static readonly Dictionary<string, Bitmap> _stockBitmaps = new Dictionary<string, Bitmap>(StringComparer.OrdinalIgnoreCase);

		private static ImageList _stockImages;

		// Reference http://msdn.microsoft.com/en-us/library/windows/desktop/bb762539.aspx
		private const int SHGSI_ICON = 0x000000100;

		[Flags]
		public enum SHGSI : int
		{
			SHGSI_LARGEICON = 0x000000000,
			SHGSI_LINKOVERLAY = 0x000008000,
			SHGSI_SELECTED = 0x000010000,
			SHGSI_SHELLICONSIZE = 0x000000004,
			SHGSI_SMALLICON = 0x000000001
		}

		/// <summary>
		/// Passed by reference to the native call. szPath is a fixed inline buffer of 0x104
		/// characters, so the size written to cbSize includes it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct SHSTOCKICONINFO
		{
			public Int32 cbSize;
			public IntPtr hIcon;
			public Int32 iSysIconIndex;
			public Int32 iIcon;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x104)]
			public string szPath;
		}

		[DllImport("Shell32.dll", SetLastError = false)]
		private static extern Int32 SHGetStockIconInfo(StockIconId siid, SHGSI uFlags, ref SHSTOCKICONINFO psii);

		public static Bitmap GetStockBitmap(string name)
		{
			return GetStockBitmap(name, Color.Fuchsia);
		}

		public static Bitmap GetStockBitmap(string name, Color transparentColor)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			// A name with no embedded resource caches an empty 16x16 bitmap, so later calls for
			// that name return it without searching the resources again.
			if (!_stockBitmaps.TryGetValue(name, out Bitmap result))
			{
				// Resources are looked up in the Windows Forms assembly under its namespace, for
				// example "System.Windows.Forms." + name + ".bmp".
				using (Stream stream = typeof(Form).Assembly.GetManifestResourceStream(typeof(Form).Namespace + "." + name + ".bmp"))
				{
					if (stream != null)
					{
						result = (Bitmap) Image.FromStream(stream);
						result.MakeTransparent(transparentColor);
					}
					else
					{
						result = new Bitmap(16, 16);
					}
				}

				_stockBitmaps.Add(name, result);
			}

			return result;
		}

		public static void AddToStockImages(ImageList images)
		{
			if (images == null)
				throw new ArgumentNullException(nameof(images));

			foreach (Image image in images.Images)
			{
				StockImages.Images.Add(image);
			}
		}

		/// <summary>
		/// Set once, when StockImages is first built. Images added later by AddToStockImages start
		/// at this index.
		/// </summary>
		public static int StockImagesCount { get; private set; }

		public static ImageList StockImages
		{
			get
			{
				if (_stockImages == null)
				{
					_stockImages = new ImageList();
					_stockImages.ColorDepth = ColorDepth.Depth32Bit;

					// Ids 0 through 174 are requested in order, so an image's index in the list
					// equals its StockIconId value. An id that fails gets the DOCNOASSOC icon
					// instead, which keeps later positions aligned.
					for (int i = 0; i < 175; i++)
					{
						Bitmap image = GetStockImage((StockIconId) i, (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON);

						if (image == null)
						{
							image = GetStockImage(StockIconId.DOCNOASSOC, (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON);
						}

						_stockImages.Images.Add(image);
					}

					StockImagesCount = _stockImages.Images.Count;
				}

				return _stockImages;
			}
		}

		public static Icon GetShieldIcon(SHGSI flags)
		{
			return GetStockIcon(StockIconId.SHIELD, flags);
		}

		public static Bitmap GetShieldImage(SHGSI flags)
		{
			using (Icon icon = GetShieldIcon(flags))
			{
				if (icon == null)
					return null;

				// ToBitmap copies the pixels first. The handle is then destroyed explicitly,
				// because an Icon made by Icon.FromHandle does not own its handle.
				Bitmap bitmap = icon.ToBitmap();
				ShellUtilities.DestroyIcon(icon.Handle);
				return bitmap;
			}
		}

		public static Bitmap GetStockImage(StockIconId id, SHGSI flags = (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON)
		{
			using (Icon icon = GetStockIcon(id, flags))
			{
				if (icon == null)
					return null;

				Bitmap bitmap = icon.ToBitmap();
				ShellUtilities.DestroyIcon(icon.Handle);
				return bitmap;
			}
		}

		public static IntPtr GetStockIconHandle(StockIconId id, SHGSI flags = (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON)
		{
			SHSTOCKICONINFO info = new SHSTOCKICONINFO();
			// SHGSI_ICON is always ORed in so that hIcon is filled. For example, passing only
			// SHGSI_SMALLICON (1) becomes 0x101.
			flags |= (SHGSI) SHGSI_ICON;

			info.cbSize = Marshal.SizeOf(typeof(SHSTOCKICONINFO));
			int result = SHGetStockIconInfo(id, flags, ref info);
			// A nonzero HRESULT yields IntPtr.Zero. Otherwise the caller owns the returned handle.
			return result == 0 ? info.hIcon : IntPtr.Zero;
		}

		public static Icon GetStockIcon(StockIconId id, SHGSI flags = (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON)
		{
			IntPtr iconHandle = GetStockIconHandle(id, flags);
			// The Icon wraps the handle without owning it, so the handle outlives disposal of the
			// Icon.
			return iconHandle == IntPtr.Zero ? null : Icon.FromHandle(iconHandle);
		}

		public static System.Windows.Media.Imaging.BitmapSource GetStockBitmap(StockIconId id, SHGSI flags = (SHGSI) SHGSI_ICON | SHGSI.SHGSI_SMALLICON)
		{
			IntPtr iconHandle = GetStockIconHandle(id, flags);
			if (iconHandle == IntPtr.Zero)
				return null;

			// This is the WPF counterpart of GetStockImage. It converts the icon to a BitmapSource
			// before destroying the handle.
			System.Windows.Media.Imaging.BitmapSource image =
				System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(iconHandle, System.Windows.Int32Rect.Empty, null);
			ShellUtilities.DestroyIcon(iconHandle);
			return image;
		}
	}
}
