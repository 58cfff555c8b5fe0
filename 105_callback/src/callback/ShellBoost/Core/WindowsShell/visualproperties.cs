using System;
using ShellN;
using System.ComponentModel;

namespace callback.ShellBoost.Core.WindowsShell {

	/// <summary>
	/// Manages the visual repersentation of a <see cref="VirtualFolderFactory"/>'s virtual folder.
	/// </summary>
	public class VisualProperties {
		internal IVisualProperties _props;

		/// <summary>
		/// Converts a ShellBoost or native object to a <see cref="VisualProperties"/> object.
		/// </summary>
		/// <param name="obj">ShellBoost or native object that describes visual properties.</param>
		/// <returns>A <see cref="VisualProperties"/> object or <c>null</c> on failure.</returns>
		public static VisualProperties FromNativeObject(object obj) {
			// An existing wrapper is returned as is rather than wrapped a second time.
			if (obj is VisualProperties props)
				return props;

			if (obj is IVisualProperties vp)
				return new VisualProperties(vp);

			// Any other object, including null, gives null rather than an exception.
			return null;
		}

		internal VisualProperties(IVisualProperties props) {
			this._props = props;
		}

		/// <summary>
		/// Gets the native shell object.
		/// </summary>
		[Browsable(false)]
		public object NativeObject { get { return this._props; } }

		/// <summary>
		/// Gets a color.
		/// </summary>
		/// <param name="flags">Color to get.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		/// <returns>Color or NULL on error if <paramref name="throwOnError"/> is <c>false</c>.</returns>
		public int? GetColor(VPCOLORFLAGS flags, bool throwOnError = false) {
			// With throwOnError false, a failing HRESULT falls through to the IsError check and
			// yields null instead of throwing.
			HRESULT hr = _props.GetColor(flags, out var color);
			hr.ThrowOnError(throwOnError);

			if (hr.IsError)
				return null;

			// The native color is unsigned; the cast keeps the bits, so values with the top bit
			// set come back negative.
			return (int)color;
		}

		/// <summary>
		/// Sets a color.
		/// </summary>
		/// <param name="flags">Color to set.</param>
		/// <param name="color">Color.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		public void SetColor(VPCOLORFLAGS flags, int color, bool throwOnError = true) {
			// Negative ints reinterpret back to the same unsigned bits, so a value read by
			// GetColor round-trips unchanged.
			this._props.SetColor(flags, (uint)color).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		/// <returns>LOGFONT structure or NULL on error if <paramref name="throwOnError"/> is <c>false</c>.</returns>
		public LOGFONT? GetFont(bool throwOnError = false) {
			HRESULT hr = _props.GetFont(out LOGFONT log);
			hr.ThrowOnError(throwOnError);

			if (hr.IsError)
				return null;

			return log;
		}

		/// <summary>
		/// Sets the font.
		/// </summary>
		/// <param name="font">LOGFONT structure.</param>
		/// <param name="redraw">Indicates whether the shell should redraw its visuals.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		public void SetColor(LOGFONT font, bool redraw = true, bool throwOnError = true) {
			// This overload sets the font despite its name; font is passed by ref because the
			// native call takes a pointer to the structure.
			_props.SetFont(ref font, redraw).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// Gets the item height.
		/// </summary>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		/// <returns>Item height or NULL on error if <paramref name="throwOnError"/> is <c>false</c>.</returns>
		public int? GetItemHeight(bool throwOnError = false) {
			// Same pattern as GetColor: when not throwing, any error HRESULT maps to null.
			HRESULT hr = _props.GetItemHeight(out var height);
			hr.ThrowOnError(throwOnError);

			if (hr.IsError)
				return null;

			return height;
		}

		/// <summary>
		/// Sets the item height.
		/// </summary>
		/// <param name="height">The item height.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		public void SetItemHeight(int height, bool throwOnError = true) {
			_props.SetItemHeight(height).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// Applies a visual theme.
		/// </summary>
		/// <param name="subAppName">An application name (e.g. "explorer", "shell").</param>
		/// <param name="subIdList">A semi-colon delimited list of styles (const STYLE variable).</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		public void SetTheme(string subAppName, string subIdList, bool throwOnError = true) {
			_props.SetTheme(subAppName, subIdList).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// Sets a watermark to draw in the view's background.
		/// </summary>
		/// <param name="bitmapHandle">A bitmap handle (<c>HBITMAP</c>)</param>
		/// <param name="flags">Flags that direct the appearance and behavior of the watermark.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		public void SetWatermark(IntPtr bitmapHandle, VPWATERMARKFLAGS flags = VPWATERMARKFLAGS.VPWF_DEFAULT, bool throwOnError = true) {
			// The handle is passed straight through; its lifetime stays with the caller.
			_props.SetWatermark(bitmapHandle, flags).ThrowOnError(throwOnError);
		}
	}
}
