/*
 * Represents one entry of a Menu tree. It holds the entry's id, position, text, verb, state and
 * type flags, plus its own child entries, and exposes each flag test as a boolean property. Image
 * data is kept either as a managed Bitmap or as a raw handle, and setting one clears the other.
 * Disposing an item disposes its children recursively and then its Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace callback.ShellBoost.Core.WindowsShell
{

	public sealed class MenuItem : IDisposable
	{
		internal MenuItem(Menu menu)
		{
			this.Menu = menu;
		}

		Int32 _id;
		Int32 _index;
		IntPtr _bitmapHandle;
		Bitmap _bitmap;

		public Menu Menu { get; }

		internal readonly List<MenuItem> _items = new List<MenuItem>();
		public IReadOnlyList<MenuItem> Items { get => this._items; }
		/// <summary>
		/// Walks depth-first in pre-order: each child is yielded before its own descendants, so
		/// children A(B, C) then D come out as A, B, C, D.
		/// </summary>
		public IEnumerable<MenuItem> AllItems { get { foreach (var item in this.Items) { yield return item; foreach (var item2 in item.AllItems) { yield return item2; } } } }

		public Int32 Id { get => _id; internal set => _id = value; }
		public Int32 Index { get => _index; internal set => _index = value; }
		public String Text { get; internal set; }
		/// <summary>
		/// Strips every ampersand, so "&amp;Open" becomes "Open"; a null Text gives null.
		/// </summary>
		public String DisplayText { get => Text?.Replace("&", String.Empty); }
		public String Verb { get; internal set; }
		public MFS State { get; internal set; }
		public MFT Type { get; internal set; }
		public Boolean IsRadioCheck { get => (this.Type & MFT.MFT_RADIOCHECK) == MFT.MFT_RADIOCHECK; }
		public Boolean IsChecked { get => (this.State & MFS.MFS_CHECKED) == MFS.MFS_CHECKED; }
		public Boolean IsGrayed { get => (this.State & MFS.MFS_GRAYED) == MFS.MFS_GRAYED; }
		public Boolean IsHilite { get => (this.State & MFS.MFS_HILITE) == MFS.MFS_HILITE; }
		public Boolean IsDefault { get => (this.State & MFS.MFS_DEFAULT) == MFS.MFS_DEFAULT; }
		public Boolean IsSeparator { get => (this.Type & MFT.MFT_SEPARATOR) == MFT.MFT_SEPARATOR; }
		public override String ToString() => this.IsSeparator ? "-" : this.Text;

		public Bitmap Bitmap
		{
			get => _bitmap;
			internal set
			{
				_bitmap?.Dispose();
				_bitmap = value;
				_bitmapHandle = IntPtr.Zero;
			}
		}

		public IntPtr BitmapHandle
		{
			get => _bitmapHandle;
			internal set
			{
				_bitmap?.Dispose();
				_bitmap = null;
				_bitmapHandle = value;
			}
		}

		public HBMMENU BitmapCode
		{
			get { return (HBMMENU)BitmapHandle.ToInt32(); }
			internal set { BitmapHandle = new IntPtr((Int32)value); }
		}

		public void Dispose()
		{
			foreach (var child in _items)
			{
				try
				{
					child.Dispose();
				}
				catch
				{
				}
			}
			// Exchange takes the bitmap out before disposing it, so a second Dispose finds null
			// and does nothing.
			Interlocked.Exchange(ref _bitmap, null)?.Dispose();
		}
	}
}
