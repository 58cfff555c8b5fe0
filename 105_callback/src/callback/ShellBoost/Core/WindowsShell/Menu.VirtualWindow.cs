using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.WindowsShell
{
	public partial class Menu
	{
		private class VirtualWindow : NativeWindow, IDisposable
		{
			public VirtualWindow()
			{
				// Default CreateParams are enough to get a handle to attach window properties to
				// and receive messages on.
				this.CreateHandle(new CreateParams());
			}

			protected override void WndProc(ref Message m)
			{
				// Messages the context menu handles are consumed; all others get default
				// processing.
				if (Menu.HandleContextMenuMessage(ref m)) return;
				base.WndProc(ref m);
			}

			public void Dispose() => DestroyHandle();
		}

		private class VirtualFolder : ShellN.IShellFolder, ShellN.IPersist, ShellUtilities.IPersistIDList, ShellUtilities.IPersist, ShellN.IOleWindow, ShellN.IServiceProvider, IDisposable, ICustomQueryInterface
		{
			private IntPtr _pidl;
			private readonly IntPtr _hwnd;

			CustomQueryInterfaceResult ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
			{
				// NotHandled lets the runtime answer interface queries in its default way.
				ppv = IntPtr.Zero;
				return CustomQueryInterfaceResult.NotHandled;
			}

			public VirtualFolder(IntPtr hwnd)
			{
				_hwnd = hwnd;
				// Eight zeroed bytes form an empty ID list, which GetIDList clones and
				// SHCreateDataObject uses as the parent.
				_pidl = Marshal.AllocCoTaskMem(8);
				Marshal.WriteInt64(_pidl, 0);
			}

			public ShellN.HRESULT GetUIObjectOf(IntPtr hwndOwner, int cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IntPtr[] apidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, IntPtr rgfReserved, [MarshalAs(UnmanagedType.IUnknown)] out object ppv)
			{
				ppv = null;

				if (riid == typeof(ShellUtilities.IQueryAssociations).GUID)
				{
					// Associations are produced for exactly one non-null ID list; any other count
					// returns E_INVALIDARG.
					if (cidl != 1 || apidl == null || apidl[0] == IntPtr.Zero) return ShellN.HRESULT.E_INVALIDARG;
					var hr = ShellUtilities.SHCreateItemFromIDList(apidl[0], typeof(ShellN.IShellItem).GUID, out var si);
					if (hr != ShellN.HRESULT.S_OK) return hr;
					// The shell item's association-array handler supplies the IQueryAssociations
					// object.
					hr = ((ShellUtilities.IShellItem)si).BindToHandler(null, ShellUtilities.BHID_AssociationArray, riid, out ppv);
					return hr;
				}
				else if (riid == typeof(System.Runtime.InteropServices.ComTypes.IDataObject).GUID)
					return ShellDataObject.SHCreateDataObject(_pidl, cidl, apidl, null, riid, out ppv);
				else
					return ShellN.HRESULT.E_NOINTERFACE;
			}

			public ShellN.HRESULT GetAttributesOf(int cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl, ref SFGAO rgfInOut)
			{
				// Starts from the attributes the caller asked for and removes any bit an item
				// lacks; for a request of CANCOPY and CANDELETE against an item with only CANCOPY,
				// CANCOPY remains.
				var attr = rgfInOut;
				for (int i = 0; i < cidl; i++)
				{
					// Items that fail to resolve are skipped and do not narrow the result; cidl 0
					// returns the request unchanged.
					var item = Item.FromIDList(apidl[i], throwOnError: false);
					if (item != null)
					{
						attr &= item.Attributes;
					}
				}
				rgfInOut = attr;
				return (ShellN.HRESULT)0;
			}

			public ShellN.HRESULT GetIDList(out IntPtr ppidl)
			{
				// Returns a copy, so the caller owns and must free it while _pidl stays with this
				// object.
				ppidl = ShellUtilities.ILClone(_pidl);
				return (ShellN.HRESULT)0;
			}

			public ShellN.HRESULT GetWindow(out IntPtr phwnd)
			{
				phwnd = _hwnd;
				return (ShellN.HRESULT)0;
			}

			public ShellN.HRESULT QueryService([MarshalAs(UnmanagedType.LPStruct)] Guid siid, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out object ppvObj)
			{
				ppvObj = IntPtr.Zero;
				return ShellN.HRESULT.E_NOINTERFACE;
			}

			public ShellN.HRESULT BindToObject(IntPtr pidl, System.Runtime.InteropServices.ComTypes.IBindCtx pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv)
			{
				ppv = null;
				return ShellN.HRESULT.E_NOINTERFACE;
			}

			public ShellN.HRESULT BindToStorage(IntPtr pidl, System.Runtime.InteropServices.ComTypes.IBindCtx pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv)
			{
				ppv = null;
				return ShellN.HRESULT.E_NOINTERFACE;
			}

			/// <summary>
			/// Returns 1 for every pair regardless of arguments.
			/// </summary>
			public ShellN.HRESULT CompareIDs(long lParam, IntPtr pidl1, IntPtr pidl2) => (ShellN.HRESULT)1;

			public ShellN.HRESULT CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv)
			{
				ppv = null;
				return ShellN.HRESULT.E_NOINTERFACE;
			}

			public ShellN.HRESULT EnumObjects(IntPtr hwnd, SHCONTF grfFlags, out ShellN.IEnumIDList ppenumIDList)
			{
				ppenumIDList = null;
				return ShellN.HRESULT.E_NOINTERFACE;
			}

			public ShellN.HRESULT ParseDisplayName(IntPtr hwnd, System.Runtime.InteropServices.ComTypes.IBindCtx pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out int pchEaten, out IntPtr ppidl, IntPtr pdwAttributes)
			{
				pchEaten = 0;
				ppidl = IntPtr.Zero;
				return ShellN.HRESULT.E_NOTIMPL;
			}

			public ShellN.HRESULT SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, SHGDNF uFlags, out IntPtr ppidlOut)
			{
				ppidlOut = IntPtr.Zero;
				return ShellN.HRESULT.E_FAIL;
			}

			public ShellN.HRESULT GetClassID(out Guid pClassID)
			{
				pClassID = Guid.Empty;
				return (ShellN.HRESULT)0;
			}

			public ShellN.HRESULT SetIDList(byte[] pidl) => ShellN.HRESULT.E_FAIL;

			public ShellN.HRESULT ContextSensitiveHelp(bool fEnterMode) => (ShellN.HRESULT)0;

			public ShellN.HRESULT GetDisplayNameOf(IntPtr pidl, SHGDNF uFlags, IntPtr pName)
			{
				if (pName != IntPtr.Zero)
				{
					// STRRET has a different layout per pointer size, so the matching struct is
					// written to leave the output zeroed before E_FAIL is returned.
					if (IntPtr.Size == 8)
					{
						Marshal.StructureToPtr(new ShellN.STRRET_64(), pName, false);
					}
					else
					{
						Marshal.StructureToPtr(new ShellN.STRRET_32(), pName, false);
					}
				}
				return ShellN.HRESULT.E_FAIL;
			}

			public void Dispose()
			{
				// Zeroing the field makes repeated Dispose calls do nothing.
				if (_pidl != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(_pidl);
					_pidl = IntPtr.Zero;
				}
			}
		}
	}
}
