/*
 * Builds a shell context menu from a COM class id over a data object or an ID list, then can show
 * it as a popup and run the chosen command. Each ID-list overload resolves an Item, takes its data
 * object and forwards to the data-object form. That form creates the handler, initializes it
 * through IShellExtInit, and supplies a hidden window and a VirtualFolder site when the caller
 * gave no window. DoMenu then publishes the handler on the window so its procedure can route menu
 * messages, fills a popup menu, optionally copies it into a Menu, and tracks and invokes it.
 * Overloads with no out Menu set ExtractMenu to false on the caller's options object.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.WindowsShell
{
	public sealed partial class Menu
	{
		private static readonly Guid CLSID_SendToMenu = new Guid("7ba4c740-9e81-11cf-99d3-00aa004ae837");
		/// <summary>
		/// CreateContextMenu compares the clsid against this value to choose how the handler is
		/// initialized.
		/// </summary>
		private static readonly Guid CLSID_NewMenu = new Guid("d969a300-e7ff-11d0-a93b-00a0c90f2719");

		public static int CreateNewMenu(IWithIdList idList, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			// Mutates the caller's instance, so a reused options object keeps ExtractMenu false
			// afterward.
			options.ExtractMenu = false;
			return CreateContextMenu(CLSID_NewMenu, idList, out var _, options, throwOnError);
		}

		public static int CreateNewMenu(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			return CreateContextMenu(CLSID_NewMenu, dataObject, out var _, options, throwOnError);
		}

		public static int CreateSendToMenu(IWithIdList idList, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			return CreateContextMenu(CLSID_SendToMenu, idList, out var _, options, throwOnError);
		}

		public static int CreateSendToMenu(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			return CreateContextMenu(CLSID_SendToMenu, dataObject, out var _, options, throwOnError);
		}

		public static int CreateContextMenu(Guid clsid, IWithIdList idList, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			// The menu is discarded; ExtractMenu was forced false, so nothing would be built for
			// it anyway.
			return CreateContextMenu(clsid, idList, out var menu, options, throwOnError);
		}

		public static int CreateContextMenu(Guid clsid, IWithIdList idList, out Menu menu, ContextMenuOptions options = null, bool throwOnError = true)
		{
			menu = null;
			// An Item is used directly; any other ID list holder is converted, and failure gives
			// E_FAIL when no exception is thrown.
			var item = idList as Item;
			if (item == null)
			{
				item = Item.FromIDList(idList, throwOnError);
				if (item == null)
				{
					return ShellUtilities.E_FAIL;
				}
			}

			// Converts the item to a data object so both input forms share one code path below.
			var dataObject = item.GetDataObject(null, throwOnError);
			if (dataObject == null) { return ShellUtilities.E_FAIL; }

			return CreateContextMenu(clsid, dataObject, out menu, options, throwOnError);
		}

		public static int CreateContextMenu(Guid clsid, System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			return CreateContextMenu(clsid, dataObject, out var _, options, throwOnError);
		}

		public static int CreateContextMenu(Guid clsid, System.Runtime.InteropServices.ComTypes.IDataObject dataObject, out Menu menu, ContextMenuOptions options = null, bool throwOnError = true)
		{
			menu = null;

			var type = Type.GetTypeFromCLSID(clsid);
			// The cast fails with an exception if the created class does not implement
			// IShellExtInit.
			var init = (ShellN.IShellExtInit)Activator.CreateInstance(type);

			int hr = -1;

			// The New menu handler gets the item's ID list as its folder and no data object; every
			// other class gets the data object and no folder.
			if (clsid == CLSID_NewMenu)
			{
				// Starts as E_FAIL so a missing item, or a WithPointer that never runs the
				// callback, returns a failure.
				hr = ShellUtilities.E_FAIL;
				var item = Item.FromDataObject(dataObject, DATAOBJ_GET_ITEM_FLAGS.DOGIF_DEFAULT);
				if (item == null) { return hr; }
				item.WithPointer(ptr => hr = init.Initialize(ptr, null, IntPtr.Zero).ThrowOnError(throwOnError));
			}
			else
			{
				hr = init.Initialize(IntPtr.Zero, dataObject, IntPtr.Zero).ThrowOnError(throwOnError);
			}
			// Any nonzero result, success codes included, stops here before the menu is queried.
			if (hr != 0) { return hr; }

			var cm = (ShellN.IContextMenu)init;

			options = options ?? new ContextMenuOptions();
			var handle = options.Hwnd;
			// Without a caller window a VirtualWindow is created; its window procedure passes menu
			// messages to HandleContextMenuMessage.
			if (handle == IntPtr.Zero)
			{
				var window = new VirtualWindow();
				handle = window.Handle;
			}

			// The folder is disposed, freeing its ID list, only after DoMenu has shown and invoked
			// the menu.
			using (var folder = new VirtualFolder(handle))
			{
				return DoMenu(handle, cm, out menu, options, folder, throwOnError);
			}
		}

		/// <summary>
		/// Shows or extracts a context menu already initialized, sharing its window with the
		/// message routing in HandleContextMenuMessage.
		/// </summary>
		private static int DoMenu(IntPtr handle, ShellN.IContextMenu cm, out Menu menu, ContextMenuOptions options, object folder, bool throwOnError)
		{
			menu = null;

			// The handler's IUnknown is stored as a window property for HandleContextMenuMessage;
			// the reference taken by the call is released at once, so the pointer stays usable
			// only while cm is alive.
			IntPtr unk = Marshal.GetIUnknownForObject(cm);
			WindowsUtilities.SetProp(handle, typeof(Menu).FullName, unk);
			Marshal.Release(unk);

			Menu menuTemp = null;
			// A caller site wins; otherwise the VirtualFolder serves as the site.
			var site = options.Site ?? folder;
			var result = cm.WithSite(site, () =>
			{
				IntPtr menuHandle = ShellUtilities.CreatePopupMenu();
				if (menuHandle == IntPtr.Zero)
				{
					// With throwOnError false the Win32 error code becomes the result.
					if (throwOnError) { throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()); }
					else { return Marshal.GetLastWin32Error(); }
				}
				try
				{
					// Command ids run from 1 to 0x7FFF; a failure HRESULT, when not thrown, is
					// negative and is returned as is.
					int idCmdFirst = cm.QueryContextMenu(menuHandle, 0, 1, 0x7FFF, options.QueryContextMenuFlags).ThrowOnError(throwOnError);
					if (idCmdFirst < 0) { return idCmdFirst; }

					if (options.ExtractMenu)
					{
						menuTemp = new Menu((ShellN.IContextMenu2)cm);
						// firstCommandId 1 turns each copied item's id into the verb offset that
						// InvokeCommand expects.
						ExtractMenu(menuTemp, menuTemp._items, menuHandle, false, (ShellN.IContextMenu2)cm, throwOnError: true, firstCommandId: 1);
					}

					// A zero show value only builds, and possibly extracts, the menu without
					// displaying it.
					if (options.InvokeCommandShow != 0)
					{
						var tpm = options.TrackPopupMenuFlags;
						// TPM_RETURNCMD makes the call return the chosen id instead of posting a
						// WM_COMMAND; 0 means nothing was chosen, so command ids start at 1 and the verb offset
						// is id - 1.
						tpm |= TPM.TPM_RETURNCMD;
						int id = ShellUtilities.TrackPopupMenu(menuHandle, tpm, options.TrackPopupMenuX, options.TrackPopupMenuY, 0, handle, IntPtr.Zero);
						if (id != 0)
						{
							var info = new ShellN.CMINVOKECOMMANDINFOEX();
							info.cbSize = Marshal.SizeOf<ShellN.CMINVOKECOMMANDINFOEX>();
							info.lpVerb = (IntPtr)(id - 1);
							info.hwnd = handle;
							info.nShow = options.InvokeCommandShow;
							// This path fills no Unicode strings, icon or hotkey, so those flags
							// are cleared to stop the handler from reading unset fields.
							var flags = options.InvokeCommandFlags & ~CMIC_MASK.CMIC_MASK_UNICODE & ~CMIC_MASK.CMIC_MASK_ICON & ~CMIC_MASK.CMIC_MASK_HOTKEY;
							if (options.InvokeCommandPoint.HasValue)
							{
								flags |= CMIC_MASK.CMIC_MASK_PTINVOKE;
								info.ptInvoke = options.InvokeCommandPoint.Value;
							}
							// Modifier keys are read after the popup closes, at the moment the
							// command is invoked.
							if (Control.ModifierKeys.HasFlag(Keys.Control))
							{
								flags |= CMIC_MASK.CMIC_MASK_CONTROL_DOWN;
							}

							if (Control.ModifierKeys.HasFlag(Keys.Shift))
							{
								flags |= CMIC_MASK.CMIC_MASK_SHIFT_DOWN;
							}

							info.fMask = flags;
							return cm.InvokeCommand(ref info).ThrowOnError(throwOnError);
						}
					}

					return 0;
				}
				finally
				{
					// Runs after extraction, so copied MenuItems no longer depend on the native
					// menu.
					ShellUtilities.DestroyMenu(menuHandle);
				}
			}, throwOnError);

			// An out parameter cannot be assigned inside a lambda, so the value is passed out
			// through menuTemp.
			menu = menuTemp;
			return result;
		}
	}
}
