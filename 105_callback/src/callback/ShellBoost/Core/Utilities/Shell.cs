using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>Displays the standard Browse for Folder dialog box.</summary>
    /// <remarks>
    /// Do not reuse an instance of <see cref="FolderPicker"/> for a subsequent call to
    /// <see cref="ShowDialog(bool)"/>. Always create a new instance.
    /// </remarks>
    public partial class FolderPicker {
        #region Interop

        /// <summary>Exposes methods that control the Open or Save dialog box.</summary>
        /// <remarks>
        /// The application obtains a pointer to an instance of this interface 
        /// through the FileOpenDialog coclass. 
        /// </remarks>
        [ComImport, Guid("42f85136-db7e-439c-85f1-e4075d135fc8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileOpenDialog {
            /// <summary>
            /// The slot order here must follow the native interface's vtable; methods cannot be
            /// removed or reordered even if unused, and placeholder signatures keep those slots
            /// only to hold the position.
            /// </summary>
            [PreserveSig]
            ShellN.HRESULT Show([In] IntPtr parent);

            [PreserveSig]
            ShellN.HRESULT SetFileTypes();

            [PreserveSig]
            ShellN.HRESULT SetFileTypeIndex([In] int iFileType);

            [PreserveSig]
            ShellN.HRESULT GetFileTypeIndex(out int piFileType);

            [PreserveSig]
            ShellN.HRESULT Advise();

            [PreserveSig]
            ShellN.HRESULT Unadvise();

            [PreserveSig]
            ShellN.HRESULT SetOptions([In] FILEOPENDIALOGOPTIONS jalvirex);

            [PreserveSig]
            ShellN.HRESULT GetOptions(out FILEOPENDIALOGOPTIONS pfos);

            /// <summary>Specifies the alternate location (<see cref="ShellN.IShellItem"/>) 
            /// to use when the dialog box is first opened when there is no recently used instance.</summary>
            [PreserveSig]
            ShellN.HRESULT SetDefaultFolder([In] ShellN.IShellItem psi);

            [PreserveSig]
            ShellN.HRESULT SetFolder([In] ShellN.IShellItem psi);

            [PreserveSig]
            ShellN.HRESULT GetFolder(out ShellN.IShellItem ppsi);

            [PreserveSig]
            ShellN.HRESULT GetCurrentSelection(out ShellN.IShellItem ppsi);

            [PreserveSig]
            ShellN.HRESULT SetFileName([MarshalAs(UnmanagedType.LPWStr), In] string pszName);

            [PreserveSig]
            ShellN.HRESULT GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);

            [PreserveSig]
            ShellN.HRESULT SetTitle([MarshalAs(UnmanagedType.LPWStr), In] string pszTitle);

            [PreserveSig]
            ShellN.HRESULT SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr), In] string pszText);

            [PreserveSig]
            ShellN.HRESULT SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr), In] string pszLabel);

            [PreserveSig]
            ShellN.HRESULT GetResult(out ShellN.IShellItem ppsi);

            [PreserveSig]
            ShellN.HRESULT AddPlace(ShellN.IShellItem psi, int alignment);

            [PreserveSig]
            ShellN.HRESULT SetDefaultExtension([MarshalAs(UnmanagedType.LPWStr), In] string pszDefaultExtension);

            [PreserveSig]
            ShellN.HRESULT Close(int hr);

            [PreserveSig]
            ShellN.HRESULT SetClientGuid();

            [PreserveSig]
            ShellN.HRESULT ClearClientData();

            [PreserveSig]
            ShellN.HRESULT SetFilter([MarshalAs(UnmanagedType.IUnknown), In] object pFilter);

            /// <summary>Retrieves the results of the dialog box.</summary>
            /// <remarks>Available only if the dialog box has been opened in multiple selection mode.</remarks>
            [PreserveSig]
            ShellN.HRESULT GetResults([MarshalAs(UnmanagedType.IUnknown)] out object ppenum);

            [PreserveSig]
            ShellN.HRESULT GetSelectedItems([MarshalAs(UnmanagedType.IUnknown)] out object ppsai);
        }

        #endregion Interop

        /// <summary>Results of the last successful operation.</summary>
        public virtual Item Result { get; protected set; }

        /// <summary>Gets the absolute parsing path of the result.</summary>
        /// <seealso cref="ResultName" />
        public virtual string ResultPath { get; protected set; }

        /// <summary>Gets the name of the selected folder.</summary>
        /// <seealso cref="ResultPath" />
        public virtual string ResultName { get; protected set; }

        /// <summary>When specified, points to the initial folder that will be displayed in the dialog.</summary>
        /// <seealso cref="ResultPath"/>
        public virtual string InputPath { get; set; }

        /// <summary>If specified, will only accept file system folders. Default is any folder.</summary>
        public virtual bool ForceFileSystem { get; set; }

        /// <summary>Title of the Folder dialog.</summary>
        public virtual string Title { get; set; }

        /// <summary>Label of the Folder dialog's default action button.</summary>
        public virtual string OkButtonLabel { get; set; }

        /// <summary>Initial text of the filename text box in the Folder dialog.</summary>
        public virtual string FileNameLabel { get; set; }

        /// <summary>Processes dialog's options before passing them to <see cref="IFileOpenDialog.SetOptions"/>.</summary>
        /// <param name="options">Current options.</param>
        /// <returns>Modified options.</returns>
        protected virtual int SetOptions(int options) {
            // Only ever adds flags; an override can clear bits too, including the folder-picking
            // option.
            if (ForceFileSystem) {
                options |= (int)FILEOPENDIALOGOPTIONS.JALVIREX_FORCEFILESYSTEM;
            }
            return options;
        }

        /// <summary>Displays the dialog.</summary>
        /// <param name="throwOnError">Whether to throw on errors.</param>
        /// <returns>True when the user clicked OK; Otherwise null.</returns>
        public bool? ShowDialog(bool throwOnError = false) => ShowDialog(IntPtr.Zero, throwOnError);

        /// <summary>Displays the dialog in the specified parent.</summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="throwOnError">Whether to throw on errors.</param>
        /// <returns>True when the user clicked OK; Otherwise null.</returns>
        public virtual bool? ShowDialog(IntPtr owner, bool throwOnError = false) {
            // A fresh native dialog for every call, while the result properties are only
            // overwritten on success, so an old result can remain after a cancel.
            var dialog = (IFileOpenDialog)new FileOpenDialog();
            if (!string.IsNullOrEmpty(InputPath)) {
                // An InputPath that does not parse ends the call early when not throwing; the
                // dialog is then never shown.
                if (ShellN.Extensions.SHCreateItemFromParsingName(InputPath, null, typeof(ShellN.IShellItem).GUID, out var shellItem).ThrowOnError(throwOnError) != 0) return default;
                dialog.SetFolder((ShellN.IShellItem)shellItem);
            }
            var options = FILEOPENDIALOGOPTIONS.JALVIREX_PICKFOLDERS;
            // The folder-picking option is set first, so overrides of SetOptions see it and may
            // change it.
            options = (FILEOPENDIALOGOPTIONS)SetOptions((int)options);
            dialog.SetOptions(options);

            if (Title != null) {
                dialog.SetTitle(Title);
            }
            if (OkButtonLabel != null) {
                dialog.SetOkButtonLabel(OkButtonLabel);
            }
            if (FileNameLabel != null) {
                dialog.SetFileName(FileNameLabel);
            }

            // With no owner given, the process main window is used, and the desktop window when
            // there is none, so the dialog always has a parent.
            if (owner == IntPtr.Zero) {
                owner = Process.GetCurrentProcess().MainWindowHandle;
                if (owner == IntPtr.Zero) {
                    owner = WindowsUtilities.GetDesktopWindow();
                }
            }
            var hresult = dialog.Show(owner);
            // Cancel is checked before the generic error check so that it returns null even when
            // throwOnError is true.
            if (hresult == (ShellN.HRESULT)ShellN.HRESULTS.ERROR_CANCELLED) return default;
            if (hresult.ThrowOnError(throwOnError) != 0) return default;

            if (dialog.GetResult(out var shellItemResult).ThrowOnError(throwOnError) != 0) return default;

            // Result is set before the path reads, so if a later read throws, Result is already
            // updated while ResultPath may still hold the previous value.
            Result = Item.FromNativeObject(shellItemResult, false);
            if (shellItemResult.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEPARSING, out var resultPath).ThrowOnError(throwOnError) == 0) {
                ResultPath = resultPath;
            }
            // The name read never throws; on failure ResultName keeps its previous value.
            if (shellItemResult.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEEDITING, out var resultName).IsSuccess) {
                ResultName = resultName;
            }
            return true;
        }
    }
    
    internal class Git {
        /// <summary>Stores and retrieves interface pointers in any apartment in the same process.</summary>
        [ComImport, Guid("00000146-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IGlobalInterfaceTable {
            /// <summary>Registers an interface pointer in the global interface table.</summary>
            [PreserveSig]
            ShellN.HRESULT RegisterInterfaceInGlobal([MarshalAs(UnmanagedType.IUnknown), In] object pUnk, 
                [MarshalAs(UnmanagedType.LPStruct), In] Guid riid, out int pdwCookie);

            [PreserveSig]
            ShellN.HRESULT RevokeInterfaceFromGlobal(int dwCookie);

            [PreserveSig]
            ShellN.HRESULT GetInterfaceFromGlobal(int dwCookie, 
                [MarshalAs(UnmanagedType.LPStruct), In] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
        }

        /// <summary>
        /// Class ID of the system-supplied standard global interface table.
        /// </summary>
        static Guid CLSID_StdGlobalInterfaceTable = new Guid("00000323-0000-0000-c000-000000000046");

        /// <summary>Retrieves an interface pointer registered in the global interface table.</summary>
        /// <param name="cookie">A global interface table cookie.</param>
        /// <param name="throwOnError">Whether to throw on errors.</param>
        /// <typeparam name="T">An interface type.</typeparam>
        public static T GetInterfaceFromGlobal<T>(int cookie, bool throwOnError = true) where T : class {
            // A new table object is created on every call, and it returns null when creation fails
            // and throwOnError is false.
            var table = ShellUtilities.CreateInstance<IGlobalInterfaceTable>(CLSID_StdGlobalInterfaceTable, CLSCTX.CLSCTX_ALL, throwOnError);
            if (table == null) return null;

            // When not throwing, a failed lookup leaves unknown null, handled below.
            table.GetInterfaceFromGlobal(cookie, typeof(T).GUID, out var unknown).ThrowOnError(throwOnError);
            if (unknown == null) return null;

            // A hard cast throws on a mismatched type; otherwise the mismatch yields null.
            if (throwOnError) return (T)unknown;
            return unknown as T;
        }
    }
}
