using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace ShellN
{
	#region Interfaces

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("95a391c5-9ed4-4c28-8401-ab9e06719e11")]
	interface IAccessibleObject
	{
		/// <summary>
		/// PreserveSig returns the HRESULT as a value instead of turning a failure into an
		/// exception.
		/// </summary>
		[PreserveSig]
		HRESULT SetAccessibleName([MarshalAs(UnmanagedType.LPWStr)] string pszName);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000001-0000-0000-C000-000000000046")]
	interface IClassFactory
	{
		[PreserveSig]
		HRESULT CreateInstance([MarshalAs(UnmanagedType.Interface)] object pUnkOuter, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppvObject);
		[PreserveSig]
		HRESULT LockServer([MarshalAs(UnmanagedType.Bool)] bool fLock);
	}

	[ComImport, InterfaceType( ComInterfaceType.InterfaceIsIUnknown ), Guid( "d8ec27bb-3f3b-4042-b10a-4acfd924d453" )]
	interface IColumnManager
	{
		[PreserveSig]
		HRESULT SetColumnInfo([In] ref PropertyKey propkey, ref CM_COLUMNINFO pcmci);

		[PreserveSig]
		HRESULT GetColumnInfo([In] ref PropertyKey propkey, ref CM_COLUMNINFO pcmci);

		[PreserveSig]
		HRESULT GetColumnCount([In] CM_ENUM_FLAGS dwFlags, out int puCount);

		[PreserveSig]
		HRESULT GetColumns([In] CM_ENUM_FLAGS dwFlags, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] PropertyKey[] rgkeyOrder, [In] int cColumns);

		[PreserveSig]
		HRESULT SetColumns([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] PropertyKey[] rgkeyOrder, [In] int cVisible);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214e4-0000-0000-c000-000000000046")]
	interface IContextMenu
	{
		[PreserveSig]
		HRESULT QueryContextMenu(
			[In] IntPtr hmenu,
			[In] int indexMenu,
			[In] int idCmdFirst,
			[In] int idCmdLast,
			[In] CMF uFlags);

		[PreserveSig]
		HRESULT InvokeCommand(
			[In, Out] ref CMINVOKECOMMANDINFOEX pici);

		[PreserveSig]
		HRESULT GetCommandString(
			[In] IntPtr idCmd,
			[In] int uType,
			[In] IntPtr pReserved,
			[In] IntPtr pszName,
			[In] int cchMax);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214f4-0000-0000-c000-000000000046")]
	interface IContextMenu2 : IContextMenu
	{
		/// <summary>
		/// Each derived interface redeclares the inherited methods with new, in the same order, so
		/// that their vtable slots line up with the native layout.
		/// </summary>
		[PreserveSig]
		new HRESULT QueryContextMenu(
			[In] IntPtr hmenu,
			[In] int indexMenu,
			[In] int idCmdFirst,
			[In] int idCmdLast,
			[In] CMF uFlags);

		[PreserveSig]
		new HRESULT InvokeCommand(
			[In, Out] ref CMINVOKECOMMANDINFOEX pici);

		[PreserveSig]
		new HRESULT GetCommandString(
			[In] IntPtr idCmd,
			[In] int uType,
			[In] IntPtr pReserved,
			[In] IntPtr pszName,
			[In] int cchMax);

		[PreserveSig]
		HRESULT HandleMenuMsg(
			[In] int uMsg,
			[In] IntPtr wParam,
			[In] IntPtr lParam);
	}
    
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("bcfce0a0-ec17-11d0-8d10-00a0c90f2719")]
    interface IContextMenu3 : IContextMenu2
    {
		[PreserveSig]
		new HRESULT QueryContextMenu(
			[In] IntPtr hmenu,
			[In] int indexMenu,
			[In] int idCmdFirst,
			[In] int idCmdLast,
			[In] CMF uFlags);

		[PreserveSig]
		new HRESULT InvokeCommand(
			[In, Out] ref CMINVOKECOMMANDINFOEX pici);

		[PreserveSig]
		new HRESULT GetCommandString(
			[In] IntPtr idCmd,
			[In] int uType,
			[In] IntPtr pReserved,
			[In] IntPtr pszName,
			[In] int cchMax);

		[PreserveSig]
		new HRESULT HandleMenuMsg(
			[In] int uMsg,
			[In] IntPtr wParam,
			[In] IntPtr lParam);

        /// <summary>
        /// Declared last because its slot follows all of the IContextMenu2 methods.
        /// </summary>
        [PreserveSig]
        HRESULT HandleMenuMsg2(
            [In] int uMsg,
            [In] IntPtr wParam,
            [In] IntPtr lParam,
            [Out] out IntPtr plResult);
    }

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0811aebe-0b87-4c54-9e72-548cf649016b")]
	interface IContextMenuSite
	{
		[PreserveSig]
		HRESULT DoContextMenuPopup(
			[In, MarshalAs(UnmanagedType.IUnknown)] object punkContextMenu,
			[In] CMF fFlags,
			[In] POINT pt);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020400-0000-0000-C000-000000000046")]
	interface IDispatch
	{
		[PreserveSig]
		HRESULT GetTypeInfoCount(out int pctinfo);

		[PreserveSig]
		HRESULT GetTypeInfo(
			[In] int iTInfo,
			[In] int lcid,
			[Out] out System.Runtime.InteropServices.ComTypes.ITypeInfo ppTInfo);

		[PreserveSig]
		HRESULT GetIDsOfNames(
			[In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr, SizeParamIndex=2)] string[] names,
			[In] int cNames,
			[In] int lcid,
			[Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] int[] rgDispId);

		[PreserveSig]
		HRESULT Invoke(
			[In] int dispIdMember,
			[In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
			[In] int lcid,
			[In] System.Runtime.InteropServices.ComTypes.INVOKEKIND wFlags,
			[In] ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pDispParams,
			[In] IntPtr pvarResult,
			[In] IntPtr pExcepInfo,
			[In] IntPtr puArgErr);
	}

	#endregion

	/// <summary>
	/// The field order and types must match the native layout exactly; cbSize has to be set to the
	/// struct size before the struct is passed.
	/// </summary>
	struct CMINVOKECOMMANDINFOEX
	{
		public int cbSize;
		public CMIC_MASK fMask;
		public IntPtr hwnd;
		public IntPtr lpVerb;
		public IntPtr lpParameters;
		public IntPtr lpDirectory;
		public SW nShow;
		public int dwHotKey;
		public IntPtr hIcon;
		public IntPtr lpTitle;
		public IntPtr lpVerbW;
		public IntPtr lpParametersW;
		public IntPtr lpDirectoryW;
		public IntPtr lpTitleW;
		public POINT ptInvoke;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	struct CM_COLUMNINFO
	{
		public int cbSize;
		public CM_MASK dwMask;
		public CM_STATE dwState;
		public int uWidth;
		public int uDefaultWidth;
		public int uIdealWidth;

		/// <summary>
		/// The name is a fixed 80-character inline buffer; longer text is truncated on marshalling.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 80 )]
		public string wszName;
	}

	[Flags]
	internal enum CM_ENUM_FLAGS
	{
		CM_ENUM_ALL = 0x00000001,
		CM_ENUM_VISIBLE = 0x00000002,
	}

	[Flags]
	enum CM_MASK
	{
		CM_MASK_WIDTH = 0x00000001,
		CM_MASK_DEFAULTWIDTH = 0x00000002,
		CM_MASK_IDEALWIDTH = 0x00000004,
		CM_MASK_NAME = 0x00000008,
		CM_MASK_STATE = 0x00000010,
	}

	internal enum CM_SET_WIDTH_VALUE
	{
		/// <summary>
		/// These negative values are passed in place of a width in pixels.
		/// </summary>
		CM_WIDTH_USEDEFAULT = -1,
		CM_WIDTH_AUTOSIZE = -2,
	}

	[Flags]
	internal enum DEFVIEWSTATUS
	{
		DVS_NORMAL = 0x0,
		DVS_CONTENTSCHANGEPENDING = 0x1,
		DVS_INCREMENTALFILLING = 0x2,
		DVS_FOLDERTYPEKNOWN = 0x4,
		DVS_NOCOLLECTION = 0x8,
	}

	[Flags]
	internal enum EXPLORER_BROWSER_FILL_FLAGS
	{
		EBF_NONE = 0x0,
		EBF_SELECTFROMDATAOBJECT = 0x100,
		EBF_NODROPTARGET = 0x200,
	}

	[Flags]
	internal enum EXPLORER_BROWSER_OPTIONS
	{
		EBO_NONE = 0x0,
		EBO_NAVIGATEONCE = 0x1,
		EBO_SHOWFRAMES = 0x2,
		EBO_ALWAYSNAVIGATE = 0x4,
		EBO_NOTRAVELLOG = 0x8,
		EBO_NOWRAPPERWINDOW = 0x10,
		EBO_HTMLSHAREPOINTVIEW = 0x20,
		EBO_NOBORDER = 0x40,
		EBO_NOPERSISTVIEWSTATE = 0x80,
	}

	[Flags]
	internal enum FILE_PLACEHOLDER_OPEN_OPTION
	{
		FPOO_AUTOMATIC = 0x0,
		FPOO_AUTOMATIC_WITH_READ_ONLY_CACHE = 0x1,
		FPOO_REQUIRE_FULL_PRIMARY_STREAM = 0x2,
	}

	enum FILE_PLACEHOLDER_STREAM_HANDLER
	{
		FPSH_STREAM = 0,
		FPSH_RANDOM_ACCESS_STREAM = 1,
	}

	struct FOLDERSETTINGS
	{
		public FOLDERVIEWMODE ViewMode;
		public FOLDERFLAGS fFlags;
	}

	/// <summary>
	/// These are the signed 32-bit forms of the HRESULT bit patterns; for example, E_FAIL
	/// 0x80004005 reads as -2147467259.
	/// </summary>
	enum HRESULTS
	{
		S_OK = 0,
		S_FALSE = 1,
		E_FAIL = -2147467259,
		E_NOINTERFACE = -2147467262,
		E_INVALIDARG = -2147024809,
		E_ACCESSDENIED = -2147024891,
		E_NOTIMPL = -2147467263,
		E_NOT_VALID_STATE = -2147019873,
		E_UNEXPECTED = -2147418113,
		ERROR_FILE_NOT_FOUND = -2147024894,
		ERROR_PATH_NOT_FOUND = -2147024893,
		ERROR_ALREADY_EXISTS = -2147024713,
		ERROR_CANCELLED = -2147023673,
		ERROR_INTERNAL_ERROR = -2147023537,
		ERROR_INVALID_DATA = -2147024883,
		ERROR_INVALID_OPERATION = -2147020579,
		ERROR_INVALID_NAME = -2147024773,
		ERROR_INVALID_HANDLE = -2147024890,
		DISP_E_EXCEPTION = -2147352567,
		STG_E_FILENOTFOUND = -2147287038,
		STG_E_PATHNOTFOUND = -2147287037,
		CLIPBRD_E_BAD_DATA = -2147221037,
		CLASS_E_NOAGGREGATION = -2147221232
	}
}

namespace callback.ShellBoost.Core
{
    using WindowsShell;
    using WindowsPropertySystem;
    
    namespace WindowsPropertySystem
    {
        using ShellN;

        /// <summary>
        /// Each key pairs a format GUID with a property id; keys in the same class share the GUID
        /// and differ only by id.
        /// </summary>
        public static class Microsoft
        {
            public static class OneNote
            {
                /// <summary>
                /// A new PropertyKey is built on every access.
                /// </summary>
                public static PropertyKey LinkedNoteUri => new PropertyKey(new Guid("641064ba-9329-47e6-8f36-5fa81aa461a0"), 4);
                public static PropertyKey PageEditHistory => new PropertyKey(new Guid("641064ba-9329-47e6-8f36-5fa81aa461a0"), 2);
                public static PropertyKey TaggedNotes => new PropertyKey(new Guid("641064ba-9329-47e6-8f36-5fa81aa461a0"), 3);
            }

            public static class Visio
            {
                public static PropertyKey MastersDetails => new PropertyKey(new Guid("a4790b72-7113-4348-97ea-292bbc1f6770"), 6);
                public static PropertyKey MastersKeywords => new PropertyKey(new Guid("a4790b72-7113-4348-97ea-292bbc1f6770"), 5);
            }
        }
    }
}
