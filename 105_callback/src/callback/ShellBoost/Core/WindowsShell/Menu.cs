/*
 * Wraps a native IContextMenu2 and a tree of MenuItem objects copied from its native menu. A Menu
 * comes from an item's UI object (ContextFromItem), from the New menu over a folder (NewFromIDList
 * through SubMenuFromIDList), or from DoMenu; each builder fills a native menu, sends
 * WM_INITMENUPOPUP and copies items through ExtractMenu before destroying the native menu. Invoke
 * runs a verb on the kept handler. CreateNewItem runs a New menu verb in a folder and finds the
 * created entry by comparing directory listings. HandleContextMenuMessage routes window messages
 * to the handler DoMenu stored on the window.
 */
using callback.ShellBoost.Core.Utilities;
using ShellN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace callback.ShellBoost.Core.WindowsShell
{
	public sealed partial class Menu : IDisposable
	{
		/// <summary>
		/// Sent before extraction so handlers that fill their menus on demand add their items
		/// first.
		/// </summary>
		private const int WM_INITMENUPOPUP = 0x0117;

		/// <summary>
		/// The handler kept for Invoke after the native menu has been destroyed.
		/// </summary>
		internal ShellN.IContextMenu2 _menu;
		/// <summary>
		/// Top-level items only; each MenuItem holds its own submenu items.
		/// </summary>
		private readonly List<MenuItem> _items = new List<MenuItem>();

		internal Menu(ShellN.IContextMenu2 menu)
		{
			_menu = menu;
		}

		[DllImport("shell32", CharSet = CharSet.Unicode, EntryPoint = "SHCreateDefaultContextMenu")]
		private static extern ShellN.HRESULT SHCreateDefaultContextMenu(ref DEFCONTEXTMENU pdcm, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

		/// <summary>
		/// Sequential layout keeps the field order identical to the native structure passed to
		/// SHCreateDefaultContextMenu.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct DEFCONTEXTMENU
		{
			public IntPtr hwnd;
			public IntPtr pcmcb;         // IContextMenuCB PTR 
			public IntPtr pidlFolder;    // LPCITEMIDLIST
			public ShellN.IShellFolder psf;   // IShellFolder PTR
			public int cidl;
			public IntPtr apidl;
			public IntPtr punkAssociationInfo;      // IUnknown PTR. Optional, Can be null
			public int cKeys;
			public IntPtr aKeys;         // HPSXA PTR  Optional, Can be null
		}

		public static Menu FromNativeObject(object obj)
		{
			// A wrapper made from a bare IContextMenu2 has no items until something extracts them;
			// other objects give null.
			if (obj is Menu existing) return existing;
			var menu = obj as ShellN.IContextMenu2;
			if (menu != null) return new Menu(menu);
			return null;
		}

		[Browsable(false)]
		public object NativeObject => _menu;

		public IReadOnlyList<MenuItem> Items => _items;

		public IEnumerable<MenuItem> AllItems
		{
			get
			{
				// Depth-first, each top-level item followed by whatever its AllItems yields.
				foreach (var item in this.Items)
				{
					yield return item;
					foreach (var item2 in item.AllItems)
					{
						yield return item2;
					}
				}
			}
		}

		public MenuItem GetItemFromNewMenuVerb(string verb)
		{
			string name;
			verb = verb.Nullify();
			if (verb == null) return null;
			// NewFolder maps to "Folder" and NewLink to ".lnk"; any other verb, such as an
			// extension, is looked up as given.
			var key =
				verb.EqualsIgnoreCase("NewFolder", false) ? "Folder" :
					verb.EqualsIgnoreCase("NewLink", false) ? ".lnk" : verb;

			name = GetFriendlyName(key);
			if (name == null) return null;
			// The first item in AllItems order whose text matches the friendly name, ignoring
			// case, wins.
			return this.AllItems.FirstOrDefault(i => i.DisplayText.EqualsIgnoreCase(name, false));
		}

		/// <summary>
		/// Follows default values through HKEY_CLASSES_ROOT: if key A's default is B and key B's
		/// default is C, but no key C exists, the result is C.
		/// </summary>
		private static string GetFriendlyName(string progid)
		{
			progid = progid.Nullify();
			if (progid == null) return null;
			string defaultValue;
			using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progid))
			{
				// A missing key gives null, which ends the chain at the caller's value.
				if (key == null) return null;
				defaultValue = key.GetValue(null) as string;
				if (!string.IsNullOrWhiteSpace(defaultValue) && !defaultValue.EqualsIgnoreCase(progid, false))
				{
					var friendlyName = GetFriendlyName(defaultValue);
					if (friendlyName != null) return friendlyName;
					return defaultValue;
				}
			}
			// Reached when the default value is blank or names the key itself, which stops the
			// recursion.
			return defaultValue;
		}

		public static string CreateNewItem(string verb, CreateNewItemOptions options = null, bool throwOnError = true)
		{
			if (verb == null) throw new ArgumentNullException(nameof(verb));
			options = options ?? new CreateNewItemOptions();

			var beforeFilePaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			string extension = null;
			// An extension verb, or NewLink, sets the extension that pre-existing file names must
			// carry to be seeded.
			if (verb.StartsWith("."))
			{
				extension = verb;
			}
			else if (verb.EqualsIgnoreCase("NewLink", false))
			{
				extension = ".lnk";
			}

			bool temp = false;
			// With no target folder, a uniquely named one is made under the temp path and assigned
			// back into the caller's options.
			if (options.TargetPath == null)
			{
				temp = true;
				options.TargetPath = Path.Combine(System.IO.Path.GetTempPath(), "~sbcni" + Guid.NewGuid().ToString("N"));
				IOUtilities.FileCreateDirectory(Path.Combine(options.TargetPath, "dummy"), throwOnError: true);
				if (options.ExistingFileNames != null)
				{
					foreach (var item in options.ExistingFileNames)
					{
						var fileName = item.Nullify();
						if (IOUtilities.PathIsValidFileName(fileName))
						{
							var extension2 = Path.GetExtension(fileName);
							if (!extension2.EqualsIgnoreCase(extension, false))
							{
								continue;
							}

							var path = Path.Combine(options.TargetPath, fileName);
							File.WriteAllBytes(path, Array.Empty<byte>());
							// Seeded entries are recorded so they are never reported as the result
							// and are cleaned up afterward.
							beforeFilePaths.Add(path);
						}
					}
				}

				if (options.ExistingFolderNames != null)
				{
					foreach (var item in options.ExistingFolderNames)
					{
						var folderName = item.Nullify();
						if (IOUtilities.PathIsValidFileName(folderName))
						{
							var path = Path.Combine(options.TargetPath, folderName);
							Directory.CreateDirectory(path);
							beforeFilePaths.Add(path);
						}
					}
				}
			}
			else
			{
				// A caller folder is snapshotted so only entries appearing after the invoke count
				// as new.
				foreach (var item in Win32FindData.EnumerateFileSystemEntries(options.TargetPath, Win32FindDataEnumerateOptions.None, false))
				{
					beforeFilePaths.Add(item.FullName);
				}
			}

			try
			{
				// The menu work runs through EnsureSTAThreadTask and is waited on with Result, so
				// a failure inside surfaces here as an exception.
				return TaskUtilities.EnsureSTAThreadTask(() =>
				{
					var item = Item.FromParsingName(options.TargetPath, null, throwOnError);
					if (item != null)
					{
						// DontIncludeTopMenuItem makes the menu's items the New submenu's own
						// entries, which the verb is then invoked against.
						var menu = NewFromIDList(item, BuildMenuOptions.DontIncludeTopMenuItem, throwOnError: throwOnError);
						if (menu != null)
						{
							var options2 = new MenuInvokeOptions { Verb = verb };
							menu.Invoke(options2, throwOnError);
						}
					}

					string result = null;
					foreach (var item2 in Win32FindData.EnumerateFileSystemEntries(options.TargetPath, Win32FindDataEnumerateOptions.None, false))
					{
						// If several new entries appear, the last one enumerated is returned.
						if (!beforeFilePaths.Contains(item2.FullName))
						{
							result = item2.FullName;
						}
						else if (temp)
						{
							IOUtilities.FileDelete(item2.FullName, throwOnError: throwOnError);
						}
					}

					// Nothing was created, so a temporary folder is removed; a caller's TargetPath
					// is left in place.
					if (result == null && temp)
					{
						IOUtilities.DirectoryDelete(options.TargetPath, recursive: true, throwOnError: false);
					}

					return result;
				}).Result;
			}
			catch
			{
				// Any failure removes a temporary target folder, but not a caller-supplied one,
				// before rethrowing or returning null.
				if (temp && options.TargetPath != null)
				{
					IOUtilities.DirectoryDelete(options.TargetPath, recursive: true, throwOnError: false);
				}
				if (throwOnError) throw;
			}
			// Reached only after a swallowed failure, when throwOnError is false.
			return null;
		}

		public int Invoke(MenuInvokeOptions options, bool throwOnError = true)
		{
			if (options == null) throw new ArgumentNullException(nameof(options));

			var info = new ShellN.CMINVOKECOMMANDINFOEX();
			info.cbSize = Marshal.SizeOf<ShellN.CMINVOKECOMMANDINFOEX>();
			info.fMask = options.Mask;
			info.hwnd = options.Hwnd;

			bool verbAllocated = false;
			// With no verb text, a numeric VerbAsid goes into both verb fields as a command
			// offset; with neither, the verb stays zero.
			if (string.IsNullOrWhiteSpace(options.Verb))
			{
				if (options.VerbAsid.HasValue)
				{
					info.lpVerbW = (IntPtr)options.VerbAsid.Value;
					info.lpVerb = info.lpVerbW;
				}
			}
			else
			{
				// A text verb gets separate Unicode and ANSI copies, and the Unicode flag tells
				// the handler to read the wide fields.
				info.lpVerbW = Marshal.StringToCoTaskMemUni(options.Verb);
				info.lpVerb = Marshal.StringToCoTaskMemAnsi(options.Verb);
				info.fMask |= CMIC_MASK.CMIC_MASK_UNICODE;
				verbAllocated = true;
			}

			if (!string.IsNullOrWhiteSpace(options.Directory))
			{
				info.lpDirectoryW = Marshal.StringToCoTaskMemUni(options.Directory);
				info.fMask |= CMIC_MASK.CMIC_MASK_UNICODE;
			}

			if (!string.IsNullOrWhiteSpace(options.Parameters))
			{
				info.lpParametersW = Marshal.StringToCoTaskMemUni(options.Parameters);
				info.fMask |= CMIC_MASK.CMIC_MASK_UNICODE;
			}

			// The icon handle belongs to the caller and is not freed below.
			if (options.IconHandle != IntPtr.Zero)
			{
				info.hIcon = options.IconHandle;
				info.fMask |= CMIC_MASK.CMIC_MASK_ICON;
			}

			if (options.HotKey != 0)
			{
				info.dwHotKey = options.HotKey;
				info.fMask |= CMIC_MASK.CMIC_MASK_HOTKEY;
			}

			if (options.Point != null)
			{
				info.ptInvoke = options.Point.Value;
				info.fMask |= CMIC_MASK.CMIC_MASK_PTINVOKE;
			}
			info.nShow = options.Show;

			try
			{
				var hr = _menu.InvokeCommand(ref info);
				return hr.ThrowOnError(throwOnError);
			}
			finally
			{
				// Every string allocated above is freed here whether InvokeCommand succeeds or
				// throws; VerbAsid values are not freed because verbAllocated stays false.
				if (info.lpDirectoryW != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(info.lpDirectoryW);
				}
				if (info.lpParametersW != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(info.lpParametersW);
				}
				if (verbAllocated && info.lpVerb != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(info.lpVerb);
				}
				if (verbAllocated && info.lpVerbW != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(info.lpVerbW);
				}
			}
		}

		public static Menu ContextFromItem(Item item, BuildMenuOptions options = BuildMenuOptions.None, System.Runtime.InteropServices.ComTypes.IBindCtx context = null, CMF flags = CMF.CMF_NORMAL, object site = null, bool throwOnError = true)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));

			// The item's UI object handler supplies the context menu; a null result returns null.
			item._item.BindToHandler(context, BHID.BHID_SFUIObject, typeof(ShellN.IContextMenu).GUID, out var obj).ThrowOnError(throwOnError);
			if (obj == null) return null;

			ShellN.IContextMenu2 cm;
			if (throwOnError)
			{
				cm = (ShellN.IContextMenu2)obj;
			}
			else
			{
				// Without throwOnError a handler lacking IContextMenu2 gives null instead of a
				// cast exception.
				cm = obj as ShellN.IContextMenu2;
			}
			if (cm == null) return null;

			return cm.WithSite(site, () =>
			{
				IntPtr menu = ShellUtilities.CreateMenu();
				try
				{
					// Command ids start at 0 here, so extracted ids equal command offsets with the
					// default firstCommandId.
					cm.QueryContextMenu(menu, 0, 0, 0x7FFF, flags).ThrowOnError(throwOnError);
					bool throwOn = throwOnError;
					// Errors from WM_INITMENUPOPUP throw only when ThrowOnWM_INITMENUPOPUPFailures
					// is set as well as throwOnError.
					if (throwOn && !options.HasFlag(BuildMenuOptions.ThrowOnWM_INITMENUPOPUPFailures))
					{
						throwOn = false;
					}
					cm.HandleMenuMsg(WM_INITMENUPOPUP, menu, IntPtr.Zero).ThrowOnError(throwOn);

					var itemsMenu = new Menu(cm);
					// Extraction throws on any item failure, whatever throwOnError says.
					ExtractMenu(itemsMenu, itemsMenu._items, menu, options.HasFlag(BuildMenuOptions.IncludeBitmaps), cm, true);
					return itemsMenu;
				}
				finally
				{
					ShellUtilities.DestroyMenu(menu);
				}
			}, throwOnError);
		}

		public static Menu ContextFromIDList(IWithIdList idList, BuildMenuOptions options = BuildMenuOptions.None, System.Runtime.InteropServices.ComTypes.IBindCtx context = null, CMF flags = CMF.CMF_NORMAL, object site = null, bool throwOnError = true)
		{
			var item = Item.FromIDList(idList);
			// An ID list that gives no Item yields null.
			if (item == null) return null;
			return ContextFromItem(item, options, context, flags, site, throwOnError);
		}

		public static Menu ContextFromIDList(IntPtr pidl, BuildMenuOptions options = BuildMenuOptions.None, System.Runtime.InteropServices.ComTypes.IBindCtx context = null, CMF flags = CMF.CMF_NORMAL, object site = null, bool throwOnError = true)
		{
			var item = Item.FromIDList(pidl);
			if (item == null) return null;
			return ContextFromItem(item, options, context, flags, site, throwOnError);
		}

		/// <summary>
		/// Initializes a menu extension with a folder ID list and optional data object and copies
		/// its menu, with New menu handling included.
		/// </summary>
		private static Menu SubMenuFromIDList(ShellN.IShellExtInit init, IntPtr pidl, BuildMenuOptions options, CMF flags, System.Runtime.InteropServices.ComTypes.IDataObject dataObject, object site, bool avoidNewMenuHang, bool throwOnError)
		{
			ShellN.IContextMenu2 cm;
			if (throwOnError)
			{
				cm = (ShellN.IContextMenu2)init;
			}
			else
			{
				cm = init as ShellN.IContextMenu2;
			}
			if (cm == null) return null;

			// The handler must be initialized before QueryContextMenu is called below.
			init.Initialize(pidl, dataObject, IntPtr.Zero).ThrowOnError(throwOnError);

			return cm.WithSite(site, () =>
			{
				var handle = ShellUtilities.CreateMenu();
				try
				{
					cm.QueryContextMenu(handle, 0, 0, 0x7FFF, flags).ThrowOnError(throwOnError);
					// The handler's entries live in the first submenu of the created menu, and
					// that submenu receives WM_INITMENUPOPUP.
					IntPtr itemsHandle = ShellUtilities.GetSubMenu(handle, 0);

					Menu menu = null;
					bool throwOn = throwOnError;
					if (throwOn && !options.HasFlag(BuildMenuOptions.ThrowOnWM_INITMENUPOPUPFailures))
					{
						throwOn = false;
					}

					if (avoidNewMenuHang)
					{
						try
						{
							// When the named event exists it is signaled before WM_INITMENUPOPUP;
							// OpenExisting throws when it does not, and that failure and any other
							// are swallowed.
							var eventHandle = EventWaitHandle.OpenExisting("ShellNewConsolidationEvent64");
							if (eventHandle != null)
							{
								eventHandle.Set();
							}
						}
						catch { }
					}

					cm.HandleMenuMsg(WM_INITMENUPOPUP, itemsHandle, IntPtr.Zero).ThrowOnError(throwOn);
					menu = new Menu(cm);
					// DontIncludeTopMenuItem copies the submenu's items as top-level items;
					// otherwise the top entry is copied with them nested under it.
					ExtractMenu(menu, menu._items, options.HasFlag(BuildMenuOptions.DontIncludeTopMenuItem) ? itemsHandle : handle, options.HasFlag(BuildMenuOptions.IncludeBitmaps), cm, true);
					return menu;
				}
				finally
				{
					ShellUtilities.DestroyMenu(handle);
				}
			}, throwOnError);
		}

		public static Menu NewFromIDList(IWithIdList idList, BuildMenuOptions options = BuildMenuOptions.None, CMF flags = CMF.CMF_NORMAL, System.Runtime.InteropServices.ComTypes.IDataObject dataObject = null, object site = null, bool throwOnError = true)
		{
			if (idList == null) throw new ArgumentNullException(nameof(idList));
			// An empty wrapper is rejected before any conversion to a native ID list.
			if (idList.IdList == null) throw new ArgumentException(null, nameof(idList));
			using (var pidl = idList.ToPIDL())
			{
				// The native ID list is released only after the menu has been built from it.
				return NewFromIDList(pidl.Pointer, options, flags, dataObject, site, throwOnError);
			}
		}

		public static Menu NewFromIDList(IntPtr pidl, BuildMenuOptions options = BuildMenuOptions.None, CMF flags = CMF.CMF_NORMAL, System.Runtime.InteropServices.ComTypes.IDataObject dataObject = null, object site = null, bool throwOnError = true)
		{
			if (pidl == IntPtr.Zero) throw new ArgumentException(null, nameof(pidl));
			ShellN.IShellExtInit init = null;
			try
			{
				// A cast failure when creating the New menu object is handed to ThrowNotSTA.
				init = (ShellN.IShellExtInit)new ShellUtilities.NewMenu();
			}
			catch (InvalidCastException ex)
			{
				ShellUtilities.ThrowNotSTA(ex);
			}
			// True enables the named-event signal for New menus built here.
			return SubMenuFromIDList(init, pidl, options, flags, dataObject, site, true, throwOnError);
		}

		/// <summary>
		/// Copies each native item, recursing into submenus, into MenuItem objects; a failed item
		/// lookup throws or skips that item. Item ids are command offsets from firstCommandId, the
		/// first id given to QueryContextMenu.
		/// </summary>
		private static void ExtractMenu(Menu menu, IList<MenuItem> items, IntPtr menuHandle, bool includeBitmaps, ShellN.IContextMenu2 cm, bool throwOnError = true, int firstCommandId = 0)
		{
			int itemCount = ShellUtilities.GetMenuItemCount(menuHandle);

			for (int i = 0; i < itemCount; i++)
			{
				var info = default(ShellN.MENUITEMINFO);
				info.cbSize = Marshal.SizeOf(typeof(ShellN.MENUITEMINFO));
				// The first call reads sizes and flags; for string items cch then holds the text
				// length without its terminator.
				info.fMask = ShellN.MIIM.MIIM_STATE | ShellN.MIIM.MIIM_ID | ShellN.MIIM.MIIM_SUBMENU | ShellN.MIIM.MIIM_DATA | ShellN.MIIM.MIIM_STRING | ShellN.MIIM.MIIM_BITMAP | ShellN.MIIM.MIIM_FTYPE;
				if (!ShellUtilities.GetMenuItemInfo(menuHandle, i, true, ref info))
				{
					if (throwOnError) throw new Win32Exception(Marshal.GetLastWin32Error());
					continue;
				}

				if (info.fType == MFT.MFT_STRING)
				{
					// For a 4-character label cch goes from 4 to 5, room for the text and
					// terminator, and the buffer string is 10 characters long.
					info.dwTypeData = new string('\0', (info.cch + 1) * 2);
					info.cch += 1;
					if (!ShellUtilities.GetMenuItemInfo(menuHandle, i, true, ref info))
					{
						if (throwOnError) throw new Win32Exception(Marshal.GetLastWin32Error());
						continue;
					}
				}

				var item = new MenuItem(menu);
				if (info.hSubMenu != IntPtr.Zero)
				{
					// Submenus reuse the same firstCommandId, so nested ids are offsets on the
					// same scale.
					ExtractMenu(menu, item._items, info.hSubMenu, includeBitmaps, cm, throwOnError, firstCommandId);
				}

				item.Text = info.dwTypeData;
				// In DoMenu, wID 5 with firstCommandId 1 gives Id 4.
				item.Id = info.wID - firstCommandId;
				item.Type = info.fType;
				item.State = info.fState;
				// Index is the position within the item's own list, not across the whole tree.
				item.Index = items.Count;

				// A real bitmap handle is copied only when requested; otherwise the value is kept
				// as a predefined HBMMENU code.
				if (ShellMenuItem.IsBitmap(info.hbmpItem))
				{
					if (includeBitmaps)
					{
						item.Bitmap = ShellMenuItem.GetBitmap(info.hbmpItem);
					}
				}
				else
				{
					item.BitmapCode = (HBMMENU)(int)info.hbmpItem;
				}

				if (!item.IsSeparator)
				{
					// Separators have no command, so only other items ask the handler for a verb
					// string.
					item.Verb = ShellUtilities.GetCommandString(cm, item.Id);
				}
				items.Add(item);
			}
		}

		public void Dispose()
		{
			// Each item is disposed even if an earlier one throws; the native handler is not
			// released here.
			foreach (var item in _items)
			{
				try
				{
					item.Dispose();
				}
				catch { }
			}
		}

		public static bool HandleContextMenuMessage(ref System.Windows.Forms.Message message)
		{
			// Only windows on which DoMenu stored a handler have this property; others return
			// false at once.
			var unk = WindowsUtilities.GetProp(message.HWnd, typeof(Menu).FullName);
			if (unk != IntPtr.Zero)
			{
				var cm3 = (ShellN.IContextMenu3)Marshal.GetObjectForIUnknown(unk);
				if (cm3 != null)
				{
					// Messages the handler does not accept return false, so the window procedure
					// falls back to default handling.
					var hr = cm3.HandleMenuMsg2(message.Msg, message.WParam, message.LParam, out var result);
					if (hr.IsSuccess)
					{
						message.Result = result;
						return true;
					}
				}
			}
			return false;
		}
	}
}
