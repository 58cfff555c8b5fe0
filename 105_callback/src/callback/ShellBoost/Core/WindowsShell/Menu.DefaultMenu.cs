/*
 * Builds the shell's default context menu for one or more ID lists with
 * SHCreateDefaultContextMenu, using a VirtualFolder as the parent folder. It then hands the result
 * to DoMenu for the same display, extraction and invocation as the class-id menus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.WindowsShell
{
	public partial class Menu
	{
		public static int CreateDefaultContextMenu(IWithIdList idList, ContextMenuOptions options = null, bool throwOnError = true)
		{
			if (idList == null) throw new ArgumentNullException(nameof(idList));
			// A single ID list is wrapped in a one-element array.
			return CreateDefaultContextMenu(new[] { idList }, options, throwOnError);
		}

		public static int CreateDefaultContextMenu(IEnumerable<IWithIdList> idLists, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			options.ExtractMenu = false;
			// Forcing ExtractMenu to false here changes the caller's options object.
			return CreateDefaultContextMenu(idLists, out var menu, options, throwOnError);
		}

		public static int CreateDefaultContextMenu(IEnumerable<IWithIdList> idLists, out Menu menu, ContextMenuOptions options = null, bool throwOnError = true)
		{
			options = options ?? new ContextMenuOptions();
			var handle = options.Hwnd;
			if (handle == IntPtr.Zero)
			{
				var window = new VirtualWindow();
				handle = window.Handle;
			}

			using (var folder = new VirtualFolder(handle))
			{
				Menu menu2 = null;
				var hr = idLists.WithPointers(ptrs =>
				{
					var info = new DEFCONTEXTMENU();
					info.hwnd = handle;
					info.cidl = ptrs.Count;
					info.psf = folder;
					// An empty list leaves apidl zero with cidl 0, so nothing is allocated or
					// freed.
					if (ptrs.Count > 0)
					{
						// One pointer slot per item; three items on a 64-bit process take 24
						// bytes.
						info.apidl = Marshal.AllocCoTaskMem(ptrs.Count * IntPtr.Size);
						var apidl2 = info.apidl;
						foreach (var ptr in ptrs)
						{
							Marshal.WriteIntPtr(apidl2, ptr);
							apidl2 += IntPtr.Size;
						}
					}

					try
					{
						var hr2 = SHCreateDefaultContextMenu(ref info, typeof(ShellN.IContextMenu).GUID, out var cmObj2).ThrowOnError(throwOnError);
						if (hr2 != 0) return hr2;

						var cm = (ShellN.IContextMenu)cmObj2;
						return DoMenu(handle, cm, out menu2, options, folder, throwOnError);
					}
					finally
					{
						// The array is freed after DoMenu returns, whether it succeeded or threw.
						if (info.apidl != IntPtr.Zero)
						{
							Marshal.FreeCoTaskMem(info.apidl);
						}
					}
				});
				// Copied out after the lambda, since out parameters cannot be assigned inside one.
				menu = menu2;
				return hr;
			}
		}
	}
}
