using System;
using System.Drawing;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;
using System.Diagnostics;

namespace callback.ShellBoost.Core.Handlers
{
	/// <summary>
	/// Base class for Thumbnail Providers, inherit from this class and override <see cref="ThumbnailProvider.GetThumbnailBitmap"/> for your own thumbnail provider
	/// </summary>
	[ComVisible(true)]
	public abstract class ThumbnailProvider : Handler, IThumbnailProvider
	{
		/// <summary>
		/// This method is called when Windows Shell wants a thumbnail, you want to return a bitmap of width <paramref name="width"/> or less
		/// </summary>
		/// <remarks>
		/// If both <see cref="GetThumbnailBitmap"/> and <see cref="GetThumbnailBitmapHandle"/> are overriden then <see cref="GetThumbnailBitmapHandle"/> is called preferably
		/// </remarks>
		protected abstract Bitmap GetThumbnailBitmap(int width);

		#region IThumbnailProvider

		HRESULT IThumbnailProvider.GetThumbnail(int cx, out IntPtr phbmp, out WTS_ALPHATYPE pdwAlpha)
		{
			// The alpha type is always reported as unknown, whatever the bitmap actually contains.
			pdwAlpha = WTS_ALPHATYPE.WTSAT_UNKNOWN;
			phbmp = GetThumbnailBitmapHandle(cx);
			Trace(TraceLevel.Verbose, "cx:" + cx + " handle:" + phbmp);
			// A zero handle, for example from a null bitmap, is reported to the shell as E_FAIL
			// rather than as an empty thumbnail.
			if (phbmp == IntPtr.Zero)
				return HRESULTS.E_FAIL;
			return HRESULTS.S_OK;
		}

		#endregion
		#region Virtual methods

		/// <summary>
		/// Override this method to indicate Windows how to get a thumbnail bitmap from the content of the file
		/// </summary>
		protected virtual IntPtr GetThumbnailBitmapHandle(int width)
		{
			var result = GetThumbnailBitmap(width);
			if (result == null)
				return default(IntPtr);
			// GetHbitmap creates a new GDI bitmap that is handed to the caller; the managed Bitmap
			// is not disposed here.
			return result.GetHbitmap();
		}

		#endregion
	}

}
