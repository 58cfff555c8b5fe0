/*
 * Wraps a native namespace tree control and forwards item-level calls to it, unwrapping each Item
 * argument to its inner native item. Query methods come in pairs. One form returns the result
 * directly, yielding null on some failures. The other returns the HRESULT, passes it through
 * ThrowOnError with the caller's flag, and hands results back through out parameters. Item arrays
 * from the control are converted by FolderView.Enumerate, and single items by
 * Item.FromNativeObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace callback.ShellBoost.Core.WindowsShell
{
	public sealed class NamespaceTreeControl : IDisposable
	{
		/// <summary>
		/// Resolution order: an existing wrapper is returned as is, and a raw native control gets a
		/// new wrapper. Otherwise the object is tried as a View, whose NamespaceTreeControl is
		/// returned; anything else gives null.
		/// </summary>
		public static NamespaceTreeControl FromNativeObject(Object obj)
		{
			if (obj is NamespaceTreeControl namespaceTreeControl)
				return namespaceTreeControl;
			else if (obj is ShellN.INameSpaceTreeControl nativeObject)
				return new NamespaceTreeControl(nativeObject);
			else if (View.FromNativeObject(obj) is View view)
				return view.NamespaceTreeControl;
			else
				return null;
		}

		internal NamespaceTreeControl(ShellN.INameSpaceTreeControl control)
		{
			_control = control;
		}

		internal ShellN.INameSpaceTreeControl _control;

		[Browsable(false)]
		public Object NativeObject { get => _control; }

		private Int32 _cookie;

		public IntPtr Hwnd
		{
			get
			{
				// Returns IntPtr.Zero when the control does not implement IOleWindow.
				if (_control is ShellN.IOleWindow oleWindow)
				{
					oleWindow.GetWindow(out var hwnd);
					return hwnd;
				}
				return IntPtr.Zero;
			}
		}

		[Browsable(false)]
		public VisualProperties VisualProperties
		{
			get
			{
				if (_control is ShellN.IVisualProperties visualProperties)
					return new VisualProperties(visualProperties);
				else
					return null;
			}
		}

		public Int32 CollapseAll(Boolean throwOnError = true) => _control.CollapseAll().ThrowOnError(throwOnError);

		public void Dispose()
		{
			// Exchange zeroes the cookie before unadvising, so TreeUnadvise runs at most once even
			// if Dispose is called again.
			var cookie = Interlocked.Exchange(ref _cookie, 0);
			if (cookie != 0)
			{
				_control?.TreeUnadvise(cookie);
			}
		}

		public Int32 EnsureItemVisible(Item item, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.EnsureItemVisible(item._item).ThrowOnError(throwOnError);
		}

		public Int32? GetItemCustomState(Item item)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			// Any error HRESULT maps to null, so callers cannot tell which failure occurred; the
			// out overload returns the code.
			if (_control.GetItemCustomState(item._item, out var state).IsError)
				return null;
			return state;
		}

		public Int32 GetItemCustomState(Item item, out Int32 state, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.GetItemCustomState(item._item, out state).ThrowOnError(throwOnError);
		}

		public RECT? GetItemRect(Item item)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (_control.GetItemRect(item._item, out var rect).IsError)
				return null;
			return rect;
		}

		public Int32 GetItemRect(Item item, out RECT rect, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.GetItemRect(item._item, out rect).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// The default mask asks for all five listed state bits at once; a narrower mask limits
		/// which bits the control reports.
		/// </summary>
		public NSTCITEMSTATE? GetItemState(Item item, NSTCITEMSTATE mask = NSTCITEMSTATE.NSTCIS_SELECTED | NSTCITEMSTATE.NSTCIS_EXPANDED | NSTCITEMSTATE.NSTCIS_BOLD | NSTCITEMSTATE.NSTCIS_DISABLED | NSTCITEMSTATE.NSTCIS_SELECTEDNOEXPAND)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (_control.GetItemState(item._item, mask, out var state).IsError)
				return null;
			return state;
		}

		public Int32 GetItemState(Item item, NSTCITEMSTATE mask, out NSTCITEMSTATE state, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.GetItemState(item._item, mask, out state).ThrowOnError(throwOnError);
		}

		public Item GetNextItem(Item item, NSTCGNI type = NSTCGNI.NSTCGNI_NEXT)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			// Delegates with throwOnError false, so a failure or a missing item yields null rather
			// than an exception.
			GetNextItem(item, type, out var nextItem, false);
			return nextItem;
		}

		public Int32 GetNextItem(Item item, NSTCGNI type, out Item nextItem, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			nextItem = null;
			var hr = _control.GetNextItem(item._item, type, out var shellItem).ThrowOnError(throwOnError);

			// Returns hr only when no shell item came back; once an item is wrapped, the result is
			// 0.
			if (shellItem == null)
				return hr;

			nextItem = Item.FromNativeObject(shellItem, false);
			return 0;
		}

		public IEnumerable<Item> GetRootItems()
		{
			_control.GetRootItems(out var array);
			return FolderView.Enumerate(array);
		}

		public Int32 GetRootItems(out Item[] items, Boolean throwOnError = true)
		{
			_control.GetRootItems(out var array).ThrowOnError(throwOnError);
			// ToArray forces the enumeration here, so the array is complete when the method
			// returns 0.
			items = FolderView.Enumerate(array).ToArray();
			return 0;
		}

		public IEnumerable<Item> GetSelectedItems()
		{
			_control.GetSelectedItems(out var array);
			return FolderView.Enumerate(array);
		}

		public Int32 GetSelectedItems(out Item[] items, Boolean throwOnError = true)
		{
			_control.GetSelectedItems(out var array).ThrowOnError(throwOnError);
			items = FolderView.Enumerate(array).ToArray();
			return 0;
		}

		public Item HitTest(POINT point)
		{
			// The point goes by ref to match the native signature; it is a local copy of the
			// struct, so the caller's value is unaffected.
			_control.HitTest(ref point, out var item);
			return Item.FromNativeObject(item, false);
		}

		public Int32 HitTest(POINT point, out Item item, Boolean throwOnError = true)
		{
			item = null;
			var hr = _control.HitTest(ref point, out var shellItem).ThrowOnError(throwOnError);

			if (shellItem == null)
				return hr;

			item = Item.FromNativeObject(shellItem, false);
			return 0;
		}

		public Int32 SetItemCustomState(Item item, Int32 state, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.SetItemCustomState(item._item, state).ThrowOnError(throwOnError);
		}

		/// <summary>
		/// Uses state as its own mask, so only the bits set in state are touched. For example,
		/// passing NSTCIS_SELECTED turns selection on and leaves the other states alone, which
		/// means this form can set flags but never clear them.
		/// </summary>
		public Int32 SetItemState(Item item, NSTCITEMSTATE state, Boolean throwOnError = true) => SetItemState(item, state, state, throwOnError);
		public Int32 SetItemState(Item item, NSTCITEMSTATE mask, NSTCITEMSTATE state, Boolean throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			return _control.SetItemState(item._item, mask, state).ThrowOnError(throwOnError);
		}

		public Int32 SetTheme(String name, Boolean throwOnError = true) => _control.SetTheme(name).ThrowOnError(throwOnError);
	}
}
