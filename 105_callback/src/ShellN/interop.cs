/*
 * Declares managed views of Windows Shell and browser COM interfaces so the program can call shell
 * objects directly: image and thumbnail extraction, shortcut editing, folder views with their
 * status and visual settings, and a web browser object. Each interface is tied to its native
 * counterpart by the Guid attribute, the interface ID used when a runtime callable wrapper is cast
 * or queried. Each method stands for one slot in that interface's native vtable, so member order
 * must match the native order exactly. Every method is marked PreserveSig, so a failing call
 * returns its HRESULT instead of throwing, and callers must check it themselves.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using callback.ShellBoost.Core.WindowsShell;
using System.Windows.Interop;
using System.Text;
using System.Windows.Forms;
using System.Security.Policy;

#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
#pragma warning disable CS0612
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

namespace ShellN
{
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

    /// <summary>
    /// With InterfaceIsIUnknown, this interface's single method sits in the first vtable slot after
    /// QueryInterface, AddRef and Release.
    /// </summary>
    [ComImport]
    [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellItemImageFactory
    {
        /// <summary>
        /// The bitmap handle comes back through phbm, sized by size, with flags choosing how the
        /// image is produced; phbm is only meaningful when the HRESULT is a success, and an HBITMAP
        /// is not tracked by the garbage collector, so whoever receives it has to delete it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetImage(
    /* [in] */ tagSIZE size,
    /* [in] */ SIIGBF flags,
    /* [out] */ out IntPtr phbm);
    }

    /// <summary>
    /// Member order follows the native shortcut interface's vtable; inserting, removing or
    /// reordering a method would make every later call land on the wrong native function.
    /// </summary>
    [ComImport]
    [Guid("000214F9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellLinkW
    {
        /// <summary>
        /// pszFile is marshaled as a wide-character buffer whose contents are copied back after the
        /// call; cch tells native code how many characters it may write, so it must not exceed the
        /// StringBuilder's capacity, e.g. a builder created with capacity 260 pairs with cch 260.
        /// pfd is passed by reference so the native side fills the caller's find-data structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetPath(
    /* [size_is][out] */ [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile,
    /* [in] */ int cch,
    /* [unique][out][in] */ ref WIN32_FIND_DATA pfd,
    /* [in] */ uint fFlags);

        /// <summary>
        /// ppidl comes back as a raw pointer to an item ID list; the marshaler neither copies nor
        /// frees what it points to.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetIDList(
    /* [out] */ out IntPtr ppidl);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetIDList(
    /* [in] */ IntPtr pidl);

        /// <summary>
        /// Same buffer rule as GetPath: cch counts characters, not bytes, and must fit the
        /// builder's capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetDescription(
    /* [size_is][out] */ [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName,
    /* [in] */ int cch);

        /// <summary>
        /// String arguments to the setters are marshaled as null-terminated UTF-16 copies that
        /// exist only for the duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetDescription(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetWorkingDirectory(
    /* [size_is][out] */ [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir,
    /* [in] */ int cch);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetWorkingDirectory(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszDir);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetArguments(
    /* [size_is][out] */ [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs,
    /* [in] */ int cch);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetArguments(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszArgs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetHotkey(
    /* [out] */ out UInt16 pwHotkey);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetHotkey(
    /* [in] */ UInt16 wHotkey);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetShowCmd(
    /* [out] */ out SW piShowCmd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetShowCmd(
    /* [in] */ SW iShowCmd);

        /// <summary>
        /// Fills pszIconPath up to cch characters and returns the icon index separately through
        /// piIcon.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetIconLocation(
    /* [size_is][out] */ [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath,
    /* [in] */ int cch,
    /* [out] */ out int piIcon);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetIconLocation(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszIconPath,
    /* [in] */ int iIcon);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetRelativePath(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszPathRel,
    /* [in] */ uint dwReserved);

        /// <summary>
        /// The window handle goes through as an IntPtr, so IntPtr.Zero passes a null window.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Resolve(
    /* [unique][in] */ IntPtr hwnd,
    /* [in] */ SLR fFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetPath(
    /* [string][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszFile);
    }

    /// <summary>
    /// Derives from IOleWindow, but a ComImport interface's vtable holds only the members it
    /// declares itself, so the two IOleWindow methods are redeclared with new as the first slots;
    /// dropping them would shift every later IShellView call by two slots.
    /// </summary>
    [ComImport]
    [Guid("000214E3-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellView : IOleWindow
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetWindow(
    /* [out] */ out IntPtr phwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT ContextSensitiveHelp(
    /* [in] */ bool fEnterMode);

        /// <summary>
        /// MSG is passed by reference, which hands native code a pointer to the caller's message as
        /// the native signature expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT TranslateAcceleratorW(
    /* [in] */ ref MSG pmsg);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT EnableModeless(
    /* [in] */ bool fEnable);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT UIActivate(
    /* [in] */ SVUIA_STATUS uState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Refresh();

        /// <summary>
        /// psvPrevious and psb are marshaled as COM interface pointers, pfs is a raw pointer to
        /// folder settings, prcView is passed by pointer, and the new view window's handle comes
        /// back through phWnd.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT CreateViewWindow(
    /* [in] */ IShellView psvPrevious,
    /* [in] */ IntPtr pfs,
    /* [in] */ IShellBrowser psb,
    /* [in] */ ref RECT prcView,
    /* [out] */ out IntPtr phWnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT DestroyViewWindow();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetCurrentInfo(
    /* [out] */ out FOLDERSETTINGS pfs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT AddPropertySheetPages(
    /* [in] */ uint dwReserved,
    /* [in] */ IntPtr pfn,
    /* [in] */ long lparam);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SaveViewState();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SelectItem(
    /* [in] */ IntPtr pidlItem,
    /* [in] */ SVSIF uFlags);

        /// <summary>
        /// LPStruct on a Guid passes a pointer to the GUID, matching a reference-to-IID parameter;
        /// ppv returns as an IUnknown-based object for the interface riid names, which the caller
        /// then casts to the matching managed type.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetItemObject(
    /* [in] */ uint uItem,
    /* [in] */ [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
    /* [iid_is][out] */ [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
    }

    /// <summary>
    /// Repeats every IShellView member, including the two from IOleWindow, in the same order before
    /// adding its own four, for the same vtable reason: its first thirteen declared methods must
    /// mirror IShellView's thirteen slots.
    /// </summary>
    [ComImport]
    [Guid("88E39E80-3578-11CF-AE69-08002B2E1262")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellView2 : IShellView
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetWindow(
    /* [out] */ out IntPtr phwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT ContextSensitiveHelp(
    /* [in] */ bool fEnterMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT TranslateAcceleratorW(
    /* [in] */ ref MSG pmsg);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT EnableModeless(
    /* [in] */ bool fEnable);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT UIActivate(
    /* [in] */ SVUIA_STATUS uState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Refresh();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT CreateViewWindow(
    /* [in] */ IShellView psvPrevious,
    /* [in] */ IntPtr pfs,
    /* [in] */ IShellBrowser psb,
    /* [in] */ ref RECT prcView,
    /* [out] */ out IntPtr phWnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT DestroyViewWindow();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetCurrentInfo(
    /* [out] */ out FOLDERSETTINGS pfs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT AddPropertySheetPages(
    /* [in] */ uint dwReserved,
    /* [in] */ IntPtr pfn,
    /* [in] */ long lparam);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SaveViewState();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SelectItem(
    /* [in] */ IntPtr pidlItem,
    /* [in] */ SVSIF uFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetItemObject(
    /* [in] */ uint uItem,
    /* [in] */ [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
    /* [iid_is][out] */ [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Members specific to this interface start here, after the thirteen inherited slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetView(
    /* [in] */ IntPtr pvid,
    /* [in] */ uint uView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT CreateViewWindow2(
    /* [in] */ IntPtr lpParams);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT HandleRename(
    /* [in] */ IntPtr pidlNew);

        /// <summary>
        /// ppt is optional and passed as a raw pointer, so IntPtr.Zero omits the position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SelectAndPositionItem(
    /* [in] */ IntPtr pidlItem,
    /* [in] */ SVSIF uFlags,
    /* [in][optional] */ IntPtr ppt);
    }

    [ComImport]
    [Guid("F676C15D-596A-4ce2-8234-33996F445DB1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IThumbnailCache
    {
        /// <summary>
        /// ppvThumb is a plain IntPtr rather than an out parameter, so the caller supplies the
        /// address native code writes the thumbnail pointer to; pOutFlags and pThumbnailID are
        /// written by the callee.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetThumbnail(
    /* [in] */ IShellItem pShellItem,
    /* [in] */ int cxyRequestedThumbSize,
    /* [in] */ WTS_FLAGS flags,
    /* [out] */ IntPtr ppvThumb,
    /* [out] */ out WTS_CACHEFLAGS pOutFlags,
    /* [out] */ out Guid pThumbnailID);

        /// <summary>
        /// thumbnailID takes an identifier of the kind GetThumbnail reports through pThumbnailID,
        /// with the same caller-supplied ppvThumb address and cache-flag output.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetThumbnailByID(
    /* [in] */ Guid thumbnailID,
    /* [in] */ int cxyRequestedThumbSize,
    /* [out] */ IntPtr ppvThumb,
    /* [out] */ out WTS_CACHEFLAGS pOutFlags);
    }

    [ComImport]
    [Guid("e357fccd-a995-4576-b01f-234630154e96")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IThumbnailProvider
    {
        /// <summary>
        /// cx is the requested size; the bitmap handle and its alpha type come back through out
        /// parameters and are meaningful only when the HRESULT is a success.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetThumbnail(
    /* [in] */ int cx,
    /* [out] */ out IntPtr phbmp,
    /* [out] */ out WTS_ALPHATYPE pdwAlpha);
    }

    [ComImport]
    [Guid("69829f76-b143-4d75-af35-9eace694d683")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IViewStatus
    {
        /// <summary>
        /// The view's status and operation ID are returned through out parameters;
        /// OnExplorerWindowReady takes no arguments and returns only its HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetStatus(
    /* [out] */ out DEFVIEWSTATUS status);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetOperationID(
    /* [out] */ out int id);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OnExplorerWindowReady();
    }

    [ComImport]
    [Guid("e693cf68-d967-4112-8763-99172aee5e5a")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVisualProperties
    {
        /// <summary>
        /// hbmp is passed as a raw bitmap handle; the marshaler takes no ownership of it, so its
        /// lifetime stays with the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetWatermark(
    /* [in] */ IntPtr hbmp,
    /* [in] */ VPWATERMARKFLAGS vpwf);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetColor(
    /* [in] */ VPCOLORFLAGS vpcf,
    /* [in] */ uint cr);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetColor(
    /* [in] */ VPCOLORFLAGS vpcf,
    /* [out] */ out uint pcr);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetItemHeight(
    /* [in] */ int cyItemInPixels);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetItemHeight(
    /* [out] */ out int cyItemInPixels);

        /// <summary>
        /// LOGFONT is passed by reference so native code receives a pointer to the caller's
        /// structure, while GetFont fills a fresh structure through out.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetFont(
    /* [ref][in] */ ref LOGFONT plf,
    /* [in] */ bool bRedraw);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetFont(
    /* [out] */ out LOGFONT plf);

        /// <summary>
        /// Both strings are marshaled as wide strings; a null reference becomes a null pointer,
        /// matching the unique attribute on each.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetTheme(
    /* [string][unique][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszSubAppName,
    /* [string][unique][in] */ [MarshalAs(UnmanagedType.LPWStr)] string pszSubIdList);
    }

    /// <summary>
    /// InterfaceIsDual places the listed methods after the IDispatch members in the vtable, so
    /// their order here must still match the native interface.
    /// </summary>
    [Guid("eab22ac1-30c1-11cf-a7eb-0000c05bae0b")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IWebBrowser
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GoBack();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GoForward();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GoHome();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GoSearch();
        /// <summary>
        /// URL goes as a BSTR allocated for the call; the other four arguments are raw pointers, so
        /// IntPtr.Zero passes null for each.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Navigate([In, MarshalAs(UnmanagedType.BStr)] string URL, [In] IntPtr Flags, [In] IntPtr TargetFrameName, [In] IntPtr PostData, [In] IntPtr Headers);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Refresh();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Refresh2([In] IntPtr Level);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Stop();
        /// <summary>
        /// Property getters appear as get_ and put_ methods in vtable order; outputs marshaled as
        /// IDispatch come back as objects usable through late binding or a cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Application([MarshalAs(UnmanagedType.IDispatch)] out object ppDisp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Parent([MarshalAs(UnmanagedType.IDispatch)] out object ppDisp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Container([MarshalAs(UnmanagedType.IDispatch)] out object ppDisp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Document([MarshalAs(UnmanagedType.IDispatch)] out object ppDisp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_TopLevelContainer(out bool pBool);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Type(out IntPtr Type);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Left(out long pl);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT put_Left([In] Int32 Left);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Top(out long pl);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT put_Top([In] Int32 Top);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Width(out long pl);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT put_Width([In] Int32 Width);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Height(out long pl);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT put_Height([In] Int32 Height);
        /// <summary>
        /// The location getters return raw pointers rather than strings, so turning them into
        /// managed strings is left to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_LocationName(out IntPtr LocationName);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_LocationURL(out IntPtr LocationURL);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT get_Busy(out bool pBool);
    }

#pragma warning restore CS0108 // Member hides inherited member; missing new keyword

}
