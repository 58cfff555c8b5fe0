using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.WindowsPropertySystem;
using static callback.ShellBoost.Core.WindowsPropertySystem.PropertySystem;
using Win32 = Microsoft.Win32;

namespace callback.ShellBoost.Core.Utilities
{
    public static partial class ShellUtilities
    {
        /// <summary>
        /// HRESULT codes that callers compare results against. The casts are unchecked because each
        /// hex literal is above int.MaxValue and would not otherwise fit in an int.
        /// </summary>
        public const int E_CANCELLED = unchecked((int)0x800704C7);
        public const int E_ALREADY_EXISTS = unchecked((int)0x800700b7);
        public const int E_FILE_NOT_FOUND = unchecked((int)0x80070002);
        public const int E_PATH_NOT_FOUND = unchecked((int)0x80070003);
        public const int E_ACCESSDENIED = unchecked((int)0x80070005);
        public const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);
        public const int E_OUTOFMEMORY = unchecked((int)0x8007000E);
        public const int ERROR_MORE_DATA = unchecked((int)0x800700EA);
        public const int ERROR_RETRY = unchecked((int)0x800704D5);
        public const int E_NOTFOUND = unchecked((int)0x80070490);
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int E_INVALIDARG = unchecked((int)0x80070057);
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int ERROR_NOT_SUPPORTED = unchecked((int)0x80070032);
        public const int E_PENDING = unchecked((int)0x8000000A);
        /// <summary>
        /// S_FALSE is a success code, but most methods here test hr != S_OK rather than hr &lt; 0.
        /// A native S_FALSE therefore takes the same early null or code return as a failure; the
        /// menu walk is the exception and tests hr &lt; 0.
        /// </summary>
        public const int S_FALSE = 1;
        public const int S_OK = 0;
        /// <summary>
        /// Flags passed to IContextMenu.GetCommandString. GetCommandString below asks for the
        /// Unicode verb first and falls back to the ANSI verb.
        /// </summary>
        internal const int GCS_VERBW = 4;
        internal const int GCS_VERBA = 0;

        /// <summary>
        /// LPStruct marshals each Guid as a pointer to a GUID, which is the native by-reference
        /// form. pUnkOuter is always passed null, so aggregation is never used.
        /// </summary>
        [DllImport("ole32", CharSet = CharSet.Unicode)]
        private static extern int CoCreateInstance([MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
          [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, CLSCTX dwClsContext, [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
          [MarshalAs(UnmanagedType.IUnknown)] out object obj);

        /// <summary>
        /// Uses the GUID of T as the requested interface id, so T must be a COM interface type
        /// carrying a Guid attribute. With throwOnError false, both a failing HRESULT and a failing
        /// cast end in default(T). With throwOnError true, a bad cast surfaces as
        /// InvalidCastException.
        /// </summary>
        public static T CreateInstance<T>(Guid clsid, CLSCTX context = CLSCTX.CLSCTX_ALL,
          bool throwOnError = true)
        {
          var obj = CreateInstance(clsid, typeof(T).GUID, context, throwOnError);
          if (obj != null)
          {
            if (throwOnError) return (T)obj;
            try
            {
              return (T)obj;
            }
            catch
            {
            }
          }
          return default(T);
        }

        /// <summary>
        /// With throwOnError false, a failing HRESULT is not reported. The caller only sees obj,
        /// which the generic overload tests for null before casting.
        /// </summary>
        public static object CreateInstance(Guid clsid, Guid iid, CLSCTX context = CLSCTX.CLSCTX_ALL,
          bool throwOnError = true)
        {
          object obj;
          var hr = CoCreateInstance(clsid, null, context, iid, out obj);
          if (hr < 0 && throwOnError) Marshal.ThrowExceptionForHR(hr);
          return obj;
        }

        [DllImport("ole32")]
        private static extern int CoAllowSetForegroundWindow(
          [MarshalAs(UnmanagedType.IUnknown)] object pUnk, IntPtr lpvReserved);

        /// <summary>
        /// Discards the HRESULT; the call only asks COM to let the server behind obj take the
        /// foreground.
        /// </summary>
        public static void CoAllowSetForegroundWindow(object obj)
        {
          CoAllowSetForegroundWindow(obj, IntPtr.Zero);
        }

        [DllImport("ole32")]
        private static extern int OleInitialize(IntPtr pvReserved);

        /// <summary>
        /// Returns the raw OleInitialize HRESULT so the caller can tell S_OK from S_FALSE (already
        /// initialized) or a failure.
        /// </summary>
        public static int OleInitialize()
        {
          return OleInitialize(IntPtr.Zero);
        }

        /// <summary>
        /// Case-insensitive comparison. ShellStringCompare uses it when the logical-ordering policy
        /// is turned off.
        /// </summary>
        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        private static extern int StrCmpIW(string string1, string string2);

        /// <summary>
        /// Logical comparison, where digit runs compare as numbers. For example "file2" sorts
        /// before "file10".
        /// </summary>
        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(string string1, string string2);

        /// <summary>
        /// Reads a shell policy value; NoStrCmpLogical treats any non-zero result as the policy
        /// being set.
        /// </summary>
        [DllImport("shell32")]
        private static extern int SHRestricted(int handle);

        [DllImport("user32", CharSet = CharSet.Unicode)]
        public static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// ckeys must match the length of ahkeys. OpenPropertySheet passes null with a count of
        /// zero when no keys are given.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern bool SHOpenPropSheet(string pszCaption,
          [In] IntPtr[] ahkeys, int ckeys,
          [In][MarshalAs(UnmanagedType.LPStruct)] Guid pclsidDefault,
          IDataObject pdtobj, ShellN.IShellBrowser psb, string pStartPage);

        /// <summary>
        /// ppszType is declared as IntPtr so a caller can pass IntPtr.Zero to skip the type string,
        /// or a pointer-sized slot to receive it.
        /// </summary>
        [DllImport("shlwapi")]
        private static extern int AssocGetPerceivedType(
          [MarshalAs(UnmanagedType.LPWStr)] string pszExt,
          out PERCEIVED ptype, out PERCEIVEDFLAG pflag, IntPtr ppszType);

        /// <summary>
        /// Three SHChangeNotify overloads differ only in how the item arguments are marshalled: raw
        /// pointers, byte arrays (the ID list bytes), or Unicode strings. The SHCNF flags passed
        /// must match the form chosen.
        /// </summary>
        [DllImport("shell32")]
        private static extern void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, IntPtr dwItem1, IntPtr dwItem2);

        [DllImport("shell32")]
        internal static extern IntPtr ILClone(IntPtr pidl);

        [DllImport("shell32")]
        private static extern void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, byte[] dwItem1, byte[] dwItem2);

        [DllImport("shell32")]
        private static extern void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, [MarshalAs(UnmanagedType.LPWStr)] string dwItem1, [MarshalAs(UnmanagedType.LPWStr)] string dwItem2);

        [DllImport("shlwapi")]
        private static extern ShellN.HRESULT SHGetViewStatePropertyBag(IntPtr pidl,
          [MarshalAs(UnmanagedType.LPWStr)] string pszBagName, SHGVSPB dwFlags,
          [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IPropertyBag bag);

        /// <summary>
        /// Imported by ordinal rather than by exported name.
        /// </summary>
        [DllImport("shlwapi", EntryPoint = "#616")]
        private static extern ShellN.HRESULT SHClearViewStatePropertyBag(IntPtr pidl,
          [MarshalAs(UnmanagedType.LPWStr)] string pszBagName);

        /// <summary>
        /// The returned name is a CoTaskMem string that the caller frees, as GetNameDangerous does.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern ShellN.HRESULT SHGetNameFromIDList(IntPtr pidl, SIGDN sigdnName, out IntPtr ppszName);

        /// <summary>
        /// The parsed item is returned as IShellItem; failures come back as an HRESULT instead of
        /// an exception because the import returns HRESULT.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        internal static extern ShellN.HRESULT SHCreateItemFromParsingName([MarshalAs(UnmanagedType.LPWStr)] string path,
          IBindCtx pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItem ppv);

        /// <summary>
        /// Two overloads of SHCreateItemFromIDList: one takes a native pointer, the other the raw
        /// bytes of a ShellItemIdList.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        internal static extern ShellN.HRESULT SHCreateItemFromIDList(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItem ppv);

        [DllImport("shell32", CharSet = CharSet.Unicode)]
        internal static extern ShellN.HRESULT SHCreateItemFromIDList(byte[] pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItem ppv);

        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        internal static extern ShellN.HRESULT SHLoadIndirectString(string pszSource,
          StringBuilder pszOutBuf, int cchOutBuf, IntPtr ppvReserved);

        /// <summary>
        /// Returns a CoTaskMem ID list in ppidl. sfgaoIn selects the attributes to query, and
        /// psfgaoOut reports which of them are set.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        internal static extern ShellN.HRESULT SHParseDisplayName(string pszName, IBindCtx pbc, out IntPtr ppidl, SFGAO sfgaoIn, out SFGAO psfgaoOut);

        [DllImport("shell32")]
        private static extern ShellN.HRESULT SHGetFolderLocation(IntPtr hwnd, CSIDL csidl, IntPtr hToken, int dwReserved, out IntPtr ppidl);

        /// <summary>
        /// Builds a shell item array from cidl native ID lists. CreateDataObject binds that array
        /// to a data object.
        /// </summary>
        [DllImport("shell32")]
        internal static extern ShellN.HRESULT SHCreateShellItemArrayFromIDLists(int cidl, IntPtr[] rgpidl, out ShellN.IShellItemArray array);

        /// <summary>
        /// cchBuf is a character count. FormatByteSize passes the capacity of its StringBuilder.
        /// </summary>
        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        private static extern long StrFormatByteSizeW(long qdw, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszBuf, int cchBuf);

        /// <summary>
        /// SetLastError is on for the menu functions so Marshal.GetLastWin32Error reports their
        /// failures accurately.
        /// </summary>
        [DllImport("user32", SetLastError = true)]
        internal static extern IntPtr CreateMenu();

        [DllImport("user32", SetLastError = true)]
        internal static extern IntPtr CreatePopupMenu();

        [DllImport("user32", SetLastError = true)]
        internal static extern int TrackPopupMenu(IntPtr hMenu, TPM uFlags, int x, int y, int nReserved, IntPtr hWnd, IntPtr prcRect);

        [DllImport("user32")]
        internal static extern bool DestroyMenu(IntPtr hMenu);

        [DllImport("user32")]
        internal static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32")]
        internal static extern IntPtr GetSubMenu(IntPtr hMenu, int nPos);

        /// <summary>
        /// A false return is turned into a Win32Exception built from the last error by both menu
        /// walkers.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetMenuItemInfo(IntPtr hMenu, int uItem, bool fByPosition, ref ShellN.MENUITEMINFO pmii);

        /// <summary>
        /// Writes into the string buffer it is given, cutting off the ",index" suffix, and returns
        /// the parsed index. ParseIconLocationPath handles the in-place write.
        /// </summary>
        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        private static extern int PathParseIconLocation(string pszIconFile);

        /// <summary>
        /// Sequential layout mirrors the native association element passed in an array to
        /// AssocCreateForClasses.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ASSOCIATIONELEMENT
        {
            public ASSOCCLASS ac;
            public IntPtr hkClass;
            public IntPtr pszClass;
        }

        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern int AssocCreateForClasses(
          [In] ASSOCIATIONELEMENT[] rgClasses, int cClasses,
          [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
          out IQueryAssociations ppv);

        /// <summary>
        /// Apartment kinds reported by IComThreadingInfo. GetApartmentState maps STA and MAINSTA to
        /// STA, MTA to MTA, and the rest to Unknown.
        /// </summary>
        private enum APTTYPE
        {
            APTTYPE_CURRENT = -1,
            APTTYPE_STA = 0,
            APTTYPE_MTA = 1,
            APTTYPE_NA = 2,
            APTTYPE_MAINSTA = 3,
        }

        internal enum ASSOCENUM
        {
            ASSOCENUM_NONE,
        }

        /// <summary>
        /// INIT_BYEXENAME and OPEN_BYEXENAME share the value 0x2, so they cannot be told apart in a
        /// combined value.
        /// </summary>
        [Flags]
        internal enum ASSOCF
        {
            ASSOCF_NONE = 0x00000000,
            ASSOCF_INIT_NOREMAPCLSID = 0x00000001,
            ASSOCF_INIT_BYEXENAME = 0x00000002,
            ASSOCF_OPEN_BYEXENAME = 0x00000002,
            ASSOCF_INIT_DEFAULTTOSTAR = 0x00000004,
            ASSOCF_INIT_DEFAULTTOFOLDER = 0x00000008,
            ASSOCF_NOUSERSETTINGS = 0x00000010,
            ASSOCF_NOTRUNCATE = 0x00000020,
            ASSOCF_VERIFY = 0x00000040,
            ASSOCF_REMAPRUNDLL = 0x00000080,
            ASSOCF_NOFIXUPS = 0x00000100,
            ASSOCF_IGNOREBASECLASS = 0x00000200,
            ASSOCF_INIT_IGNOREUNKNOWN = 0x00000400,
            ASSOCF_INIT_FIXED_PROGID = 0x00000800,
            ASSOCF_IS_PROTOCOL = 0x00001000,
            ASSOCF_INIT_FOR_FILE = 0x00002000,
            ASSOCF_IS_FULL_URI = 0x00004000,
            ASSOCF_PER_MACHINE_ONLY = 0x00008000
        }

        internal enum ASSOCKEY
        {
            ASSOCKEY_SHELLEXECCLASS = 0x00000001,
            ASSOCKEY_APP = 0x00000002,
            ASSOCKEY_CLASS = 0x00000003,
            ASSOCKEY_BASECLASS = 0x00000004,
            ASSOCKEY_MAX = 0x00000005
        }

        internal enum ASSOCDATA
        {
            ASSOCDATA_MSIDESCRIPTOR = 0x00000001,
            ASSOCDATA_NOACTIVATEHANDLER = 0x00000002,
            ASSOCDATA_UNUSED1 = 0x00000003,
            ASSOCDATA_HASPERUSERASSOC = 0x00000004,
            ASSOCDATA_EDITFLAGS = 0x00000005,
            ASSOCDATA_VALUE = 0x00000006,
            ASSOCDATA_MAX = 0x00000007
        }

        /// <summary>
        /// Only the first member has an explicit value; the rest count up from 1. Inserting or
        /// reordering a member shifts every later value away from the native numbering.
        /// </summary>
        internal enum ASSOCSTR
        {
            ASSOCSTR_COMMAND = 0x00000001,
            ASSOCSTR_EXECUTABLE,
            ASSOCSTR_FRIENDLYDOCNAME,
            ASSOCSTR_FRIENDLYAPPNAME,
            ASSOCSTR_NOOPEN,
            ASSOCSTR_SHELLNEWVALUE,
            ASSOCSTR_DDECOMMAND,
            ASSOCSTR_DDEIFEXEC,
            ASSOCSTR_DDEAPPLICATION,
            ASSOCSTR_DDETOPIC,
            ASSOCSTR_INFOTIP,
            ASSOCSTR_QUICKTIP,
            ASSOCSTR_TILEINFO,
            ASSOCSTR_CONTENTTYPE,
            ASSOCSTR_DEFAULTICON,
            ASSOCSTR_SHELLEXTENSION,
            ASSOCSTR_DROPTARGET,
            ASSOCSTR_DELEGATEEXECUTE,
            ASSOCSTR_SUPPORTED_URI_PROTOCOLS,
            ASSOCSTR_PROGID,
            ASSOCSTR_APPID,
            ASSOCSTR_APPPUBLISHER,
            ASSOCSTR_APPICONREFERENCE,
            ASSOCSTR_MAX
        }

        /// <summary>
        /// Every method keeps PreserveSig, so each returns its raw HRESULT int instead of throwing.
        /// The declaration order must match the native vtable order.
        /// </summary>
        [ComImport]
        [Guid("c46ca590-3c3f-11d2-bee6-0000f805ca57")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IQueryAssociations
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Init(ASSOCF flags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssoc, IntPtr hkProgid, IntPtr hwnd);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetString(ASSOCF flags, ASSOCSTR str,
              [MarshalAs(UnmanagedType.LPWStr)] string pszExtra, IntPtr pszOut, ref int pcchOut);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetKey(ASSOCF flags, ASSOCKEY key,
              [MarshalAs(UnmanagedType.LPWStr)] string pszExtra, out IntPtr phkeyOut);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetData(ASSOCF flags, ASSOCDATA data, [MarshalAs(UnmanagedType.LPWStr)] string pszExtra, IntPtr pvOut, ref int pcbOut);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetEnum(ASSOCF flags, ASSOCENUM assocenum,
              [MarshalAs(UnmanagedType.LPWStr)] string pszExtra,
              [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
              [MarshalAs(UnmanagedType.IUnknown)] out object ppvOut);
        }

        /// <summary>
        /// Mirrors the start of IBindCtx but takes bind options as a raw pointer. This lets the
        /// larger BIND_OPTS2 and BIND_OPTS3 structures be passed through native memory; the methods
        /// must stay in vtable order.
        /// </summary>
        [ComImport]
        [Guid("0000000e-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBindCtxRaw
        {
            void RegisterObjectBound(object punk);
            void RevokeObjectBound(object punk);
            void ReleaseBoundObjects();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT SetBindOptions(IntPtr pbindopts);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetBindOptions(IntPtr pbindopts);
        }

        /// <summary>
        /// Obtained from CoGetObjectContext. Only GetCurrentApartmentType is called, in
        /// GetApartmentState.
        /// </summary>
        [ComImport]
        [Guid("000001ce-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IComThreadingInfo
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetCurrentApartmentType(out APTTYPE pAptType);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetCurrentThreadType(out uint pThreadType);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetCurrentLogicalThreadId(out Guid pguidLogicalThreadId);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetCurrentLogicalThreadId([In][MarshalAs(UnmanagedType.LPStruct)] Guid rguid);
        }

        /// <summary>
        /// cbSizeFileInfo must be the marshalled size of SHFILEINFO. Both callers pass
        /// Marshal.SizeOf of it.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SHGetFileInfo(string pszPath, FileAttributes dwFileAttributes,
          ref ShellN.SHFILEINFO psfi, int cbSizeFileInfo, ShellN.SHGFI uFlags);

        [DllImport("ole32")]
        private static extern int CoGetObjectContext([In][MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object unk);

        [DllImport("ole32")]
        private static extern ShellN.HRESULT CreateBindCtx(int reserved, out IBindCtx ppbc);

        /// <summary>
        /// With a null initial buffer and a size of zero, this creates an empty growable stream, as
        /// used by CreateNativeMemoryStream.
        /// </summary>
        [DllImport("shlwapi")]
        private static extern IStream SHCreateMemStream(IntPtr pInit, int cbInit);

        [DllImport("shell32")]
        private static extern int ILGetSize(IntPtr pidl);

        /// <summary>
        /// Returns a registration id that ChangeNotifyDeregister later takes. A return of zero
        /// means registration failed.
        /// </summary>
        [DllImport("shell32")]
        private static extern uint SHChangeNotifyRegister(IntPtr hwnd, SHCNRF fSources, SHCNE fEvents, int wMsg, int cEntries, SHChangeNotifyEntry[] pshcne);

        /// <summary>
        /// Sequential native entry. A bool field in a struct marshals by default as a four-byte
        /// Win32 BOOL, which matches the native layout.
        /// </summary>
        private struct SHChangeNotifyEntry
        {
            public IntPtr pidl;
            public bool fRecursive;
        }

        [DllImport("shell32")]
        private static extern bool SHChangeNotifyDeregister(uint ulID);

        /// <summary>
        /// On success, pppidl points at two consecutive ID list pointers and plEvent holds the
        /// event. The returned lock must be released with SHChangeNotification_Unlock.
        /// </summary>
        [DllImport("shell32")]
        private static extern IntPtr SHChangeNotification_Lock(IntPtr hChange, int dwProcId, out IntPtr pppidl, out SHCNE plEvent);

        [DllImport("shell32")]
        private static extern bool SHChangeNotification_Unlock(IntPtr hLock);

        /// <summary>
        /// phiconSmall is an IntPtr so callers can pass IntPtr.Zero and request only the large
        /// icon, as ExtractIcon does.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern ShellN.HRESULT SHDefExtractIcon(string pszIconFile, int iIndex, GILIN uFlags, out IntPtr phiconLarge, IntPtr phiconSmall, int nIconSize);

        /// <summary>
        /// Called with index -1, this returns the icon count instead of a handle; ExtractIconsCount
        /// relies on that.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern IntPtr ExtractIcon(IntPtr handle, string pszExeFileName, int index);

        internal enum SIATTRIBFLAGS
        {
            SIATTRIBFLAGS_AND = 0x00000001, // if multiple items and the attirbutes together.
            SIATTRIBFLAGS_OR = 0x00000002, // if multiple items or the attributes together.
            SIATTRIBFLAGS_APPCOMPAT = 0x00000003, // Call GetAttributes directly on the ShellFolder for multiple attributes
            SIATTRIBFLAGS_MASK = 0x00000003, // bit mask for the flags, to be used for validation.
            SIATTRIBFLAGS_ALLITEMS = 0x00004000, // Don't ignore unregisterd clsids, or items without attributes.
        }

        /// <summary>
        /// Declares only the IShellItem methods, in vtable order, each with PreserveSig so callers
        /// inspect HRESULTs themselves.
        /// </summary>
        [ComImport]
        [Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IShellItem
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT BindToHandler(IBindCtx pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid bhid, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetParent(out IShellItem ppsi);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetDisplayName(SIGDN sigdn, out IntPtr ppszName);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetAttributes(SFGAO sfgaoMask, out SFGAO psfgaoAttribs);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Compare(IShellItem psi, SICHINT hint, out int piOrder);
        }

        /// <summary>
        /// Next has a single out item, so it is only valid with celt of 1. Both enumerators request
        /// one item at a time for that reason.
        /// </summary>
        [ComImport]
        [Guid("70629033-e363-4a28-a567-0db78006e6d7")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IEnumShellItems
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Next(int celt, out IShellItem rgelt, out int pceltFetched);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Skip(int celt);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Reset();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Clone(out IEnumShellItems ppenum);
        }

        /// <summary>
        /// Only GetUIObjectOf is reachable; the menu walk uses it to get the context menu of a
        /// single child.
        /// </summary>
        [ComImport]
        [Guid("000214e6-0000-0000-c000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellFolder
        {
            [SpecialName]
            void _VtblGap1_7(); // skip 7 methods: ParseDisplayName, EnumObjects, BindToObject, BindToStorage, CompareIDs, CreateViewObject, GetAttributesOf

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetUIObjectOf(IntPtr hwndOwner, int cidl,
              [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl // apidl must be null if cidl == 0
              , [MarshalAs(UnmanagedType.LPStruct)] Guid riid, IntPtr rgfReserved,
              [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
        }

        /// <summary>
        /// ExtractMenu casts a shell item to this interface to get its parent folder and
        /// child-relative ID list. Both ID lists come back as CoTaskMem pointers that the caller
        /// frees.
        /// </summary>
        [ComImport]
        [Guid("b3a4b685-b685-4805-99d9-5dead2873236")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IParentAndItem
        {
            [SpecialName]
            void _VtblGap1_1(); // SetParentAndItem
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetParentAndItem(out IntPtr ppidlParent, out IShellFolder ppsf, out IntPtr ppidlChild);
        }

        [ComImport]
        [Guid("0000010c-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPersist
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetClassID(out Guid pClassID);
        }

        /// <summary>
        /// A COM interop interface does not inherit vtable slots from its base interface.
        /// GetClassID is therefore redeclared with new, so it occupies the first slot before
        /// SetIDList and GetIDList.
        /// </summary>
        [ComImport]
        [Guid("1079acfc-29bd-11d3-8e0d-00c04f6837d5")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPersistIDList : IPersist
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            new ShellN.HRESULT GetClassID(out Guid pClassID);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT SetIDList([In]byte[] pidl);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetIDList(out IntPtr ppidl);
        }

        /// <summary>
        /// GetIconLocation fills the caller's StringBuilder in place; cchMax must not exceed its
        /// capacity, which TryGetIconLocation guarantees by passing buffer.Capacity.
        /// </summary>
        [ComImport]
        [Guid("000214fa-0000-0000-c000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IExtractIconW
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT GetIconLocation(GILIN uFlags,
              [MarshalAs(UnmanagedType.LPWStr), In, Out] StringBuilder pszIconFile,
              int cchMax, out int piIndex, out GILOUT pwFlags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            ShellN.HRESULT Extract([MarshalAs(UnmanagedType.LPWStr), In] string pszFile,
              int nIconIndex, out IntPtr phiconLarge, out IntPtr phiconSmall, int nIconSize);
        }

        /// <summary>
        /// Interface ids of IUnknown, IDispatch and IInspectable.
        /// </summary>
        public static Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");
        public static Guid IID_IDispatch = new Guid("00020400-0000-0000-c000-000000000046");
        public static Guid IID_IInspectable = new Guid("af86e2e0-b12d-4c6a-9c5a-d7aa65101e90");

        /// <summary>
        /// Handler ids for IShellItem.BindToHandler and IShellItemArray.BindToHandler, selecting a
        /// property store, a UI object such as an icon extractor, a child enumerator, a data object
        /// or an association array.
        /// </summary>
        internal static readonly Guid BHID_PropertyStore = new Guid("0384e1a4-1523-439c-a4c8-ab911052f586");
        internal static readonly Guid BHID_SFUIObject = new Guid("3981e225-f559-11d3-8e3a-00c04f6837d5");
        internal static readonly Guid BHID_EnumItems = new Guid("94f60519-2850-4924-aa5a-d15e84868039");
        internal static readonly Guid BHID_DataObject = new Guid("b8c0bd9f-ed24-455c-83e6-d5390c4fe8c4");
        internal static readonly Guid BHID_AssociationArray = new Guid("bea9ef17-82f1-4f60-9284-4f8db75c3be9");

        // the value of CLSID_ShellFileDefExt
        internal static readonly Guid CLSID_ShellFileDefExt = new Guid("21b22460-3aea-1069-a2dc-08002b30309d");

        /// <summary>
        /// Process-wide cache from extension to kind names, keyed case-insensitively, so ".JPG" and
        /// ".jpg" share one entry. Entries are never removed, and the same List instance is handed
        /// to every caller for that extension.
        /// </summary>
        private static readonly ConcurrentDictionary<string, List<string>> _kinds = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Looks up the KindMap registry value for the normalized extension and splits it on ';'. A
        /// value of "picture;video" gives ["picture", "video"]. When the key is absent, the list
        /// stays empty. The result is cached, so registry changes after the first lookup are not
        /// seen.
        /// </summary>
        public static IList<string> GetKinds(string extension)
        {
          if (extension == null) throw new ArgumentNullException("extension");
          extension = IOUtilities.PathGetExtension(extension);

          List<string> kinds;
          if (!_kinds.TryGetValue(extension, out kinds))
          {
            kinds = new List<string>();

            // Opens the machine-wide KindMap key read-only; the using block closes it before the
            // result is cached.
            using (var subKey = Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\KindMap", false))
            {
              if (subKey != null)
              {
                var value = subKey.GetValue(extension, null) as string;
                kinds = Conversions.SplitToList<string>(value, new[] { ';' });
              }
            }

            // If another thread stored the same extension first, the update function keeps its
            // list and returns it. Every caller therefore ends up with one shared instance rather
            // than each keeping the list it built.
            kinds = _kinds.AddOrUpdate(extension, kinds, (k, old) => old);
          }

          return kinds;
        }

        public static PERCEIVED GetPerceivedType(string extension)
        {
          PERCEIVEDFLAG flags;
          return GetPerceivedType(extension, out flags);
        }

        /// <summary>
        /// The HRESULT of AssocGetPerceivedType is discarded; callers only receive ptype and the
        /// flags.
        /// </summary>
        public static PERCEIVED GetPerceivedType(string extension, out PERCEIVEDFLAG flags)
        {
          PERCEIVED ptype;
          AssocGetPerceivedType(extension, out ptype, out flags, IntPtr.Zero);
          return ptype;
        }

        public static PERCEIVED GetPerceivedType(string extension, out string typeString)
        {
          PERCEIVEDFLAG flags;
          return GetPerceivedType(extension, out flags, out typeString);
        }

        /// <summary>
        /// Allocates a pointer-sized slot for the API to write the type-string pointer into, then
        /// reads that pointer back and converts it. A zero pointer yields a null typeString.
        /// </summary>
        public static PERCEIVED GetPerceivedType(string extension, out PERCEIVEDFLAG flags, out string typeString)
        {
          using (var memory = new ShellN.ComMemory(IntPtr.Size))
          {
            PERCEIVED ptype;
            AssocGetPerceivedType(extension, out ptype, out flags, memory.Pointer);

            var pointer = Marshal.ReadIntPtr(memory.Pointer);
            typeString = pointer != IntPtr.Zero ? Marshal.PtrToStringUni(pointer) : null;

            return ptype;
          }
        }

        /// <summary>
        /// Requests no attributes, so only the ID list is of interest to this overload.
        /// </summary>
        public static ShellItemIdList GetIdList(string path, IBindCtx bindContext = null, bool throwOnError = true)
        {
            var flags = SFGAO.SFGAO_NONE;
            return GetIdList(path, ref flags, bindContext, throwOnError);
        }

        /// <summary>
        /// flags is in/out: on entry it holds the attributes to query, on return the subset that is
        /// set, or SFGAO_NONE when parsing did not return S_OK. The native ID list is freed in the
        /// finally block once FromPointer has built the managed ShellItemIdList.
        /// </summary>
        public static ShellItemIdList GetIdList(string path, ref SFGAO flags,
          IBindCtx bindContext = null, bool throwOnError = true)
        {
            if (path == null) throw new ArgumentNullException("path");

            var testFlags = flags;

            IntPtr pidlPtr;
            SFGAO resultFlags;
            var hr = SHParseDisplayName(path, bindContext, out pidlPtr, testFlags, out resultFlags)
              .ThrowOnError(throwOnError);
            if (hr != S_OK)
            {
              flags = SFGAO.SFGAO_NONE;
              return null;
            }

            flags = resultFlags;

            try
            {
              return ShellItemIdList.FromPointer(pidlPtr, Int32.MaxValue, false);
            }
            finally
            {
              Marshal.FreeCoTaskMem(pidlPtr);
            }
        }

        /// <summary>
        /// Because this method is an iterator, nothing runs until enumeration starts. That includes
        /// the null check, so ArgumentNullException surfaces on the first MoveNext, not at the
        /// call. Children are yielded one at a time as ShellItemIdList values, and enumeration ends
        /// when Next fetches anything other than exactly one item.
        /// </summary>
        public static IEnumerable<ShellItemIdList> EnumerateItems(string path, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");

          IShellItem parent;
          var hr = SHCreateItemFromParsingName(path, null, typeof(IShellItem).GUID, out parent)
            .ThrowOnError(throwOnError);
          if (hr != S_OK) yield break;

          object obj;
          hr = parent.BindToHandler(null, BHID_EnumItems, typeof(IEnumShellItems).GUID, out obj)
            .ThrowOnError(throwOnError);
          if (hr != S_OK) yield break;

          var items = (IEnumShellItems)obj;
          while (true)
          {
            IShellItem item;
            int fetched;
            // Next's HRESULT is ignored; the fetched count alone decides when to stop.
            items.Next(1, out item, out fetched);
            if (fetched != 1) break;
            yield return GetIdList(item);
            // This release runs only when the consumer asks for the next element, so each item
            // stays alive while its ID list is being consumed.
            Marshal.ReleaseComObject(item);
            item = null;
          }
        }

        /// <summary>
        /// Same enumeration as the path overload, but starting from an ID list; a terminator-only
        /// list is rejected. The binding HRESULT is read with .Value instead of ThrowOnError.
        /// E_NOTFOUND then ends the sequence quietly even when throwOnError is set, and any other
        /// failure throws a Win32Exception.
        /// </summary>
        public static IEnumerable<ShellItemIdList> EnumerateItems(ShellItemIdList idList, bool throwOnError = true)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          if (idList.IsTerminator) throw new ArgumentException(null, "idList");

          IShellItem parent;
          var hr = SHCreateItemFromIDList(idList.Data, typeof(IShellItem).GUID, out parent)
            .ThrowOnError(throwOnError);
          if (hr != S_OK) yield break;

          object obj;
          hr = parent.BindToHandler(null, BHID_EnumItems, typeof(IEnumShellItems).GUID, out obj).Value;
          if (hr != S_OK)
          {
            if (throwOnError && hr != E_NOTFOUND) throw new Win32Exception(hr);
            yield break;
          }

          var items = (IEnumShellItems)obj;
          while (true)
          {
            IShellItem item;
            int fetched;
            items.Next(1, out item, out fetched);
            if (fetched != 1) break;
            yield return GetIdList(item);
            Marshal.ReleaseComObject(item);
            item = null;
          }
        }

        /// <summary>
        /// A null or terminator-only list yields null. When the list holds a known id, or the
        /// calling thread is not in an STA, the work runs on an STA task and this thread blocks on
        /// Result. An exception there therefore surfaces wrapped in an AggregateException.
        /// </summary>
        public static string GetPath(ShellItemIdList idList)
        {
          if (idList == null || idList.IsTerminator) return null;

          if (idList.ContainsKnownId || GetApartmentState() != ApartmentState.STA)
          {
            var task = TaskUtilities.StartSTAThreadTask(() => GetPathDangerous(idList));
            return task.Result;
          }

          return GetPathDangerous(idList);
        }

        /// <summary>
        /// Does the lookup on the current thread with no apartment check. Every HRESULT is ignored,
        /// and a missing item or name gives null. The desktop-absolute parsing name is copied into
        /// a managed string and its CoTaskMem buffer freed.
        /// </summary>
        internal static string GetPathDangerous(ShellItemIdList idList)
        {
          IShellItem item;
          SHCreateItemFromIDList(idList.Data, typeof(IShellItem).GUID, out item);
          if (item == null) return null;

          IntPtr pointer;
          item.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEPARSING, out pointer);
          if (pointer == IntPtr.Zero) return null;

          var path = Marshal.PtrToStringUni(pointer);
          Marshal.FreeCoTaskMem(pointer);

          return path;
        }

        /// <summary>
        /// Uses the same thread-hopping rule as GetPath but returns a file system path, so items
        /// outside the file system yield null.
        /// </summary>
        public static string GetFileSystemPath(ShellItemIdList idList)
        {
          if (idList == null || idList.IsTerminator) return null;

          if (idList.ContainsKnownId || GetApartmentState() != ApartmentState.STA)
          {
            var task = TaskUtilities.StartSTAThreadTask(() => GetFileSystemPathDangerous(idList));
            return task.Result;
          }

          return GetFileSystemPathDangerous(idList);
        }

        /// <summary>
        /// Queries SFGAO_FILESYSTEM first, so virtual items return null before a file system path
        /// is ever requested from them.
        /// </summary>
        internal static string GetFileSystemPathDangerous(ShellItemIdList idList)
        {
          IShellItem item;
          SHCreateItemFromIDList(idList.Data, typeof(IShellItem).GUID, out item);
          if (item == null) return null;

          SFGAO attributes;
          item.GetAttributes(SFGAO.SFGAO_FILESYSTEM, out attributes);
          if (!attributes.HasFlag(SFGAO.SFGAO_FILESYSTEM)) return null;

          IntPtr pointer;
          item.GetDisplayName(SIGDN.SIGDN_FILESYSPATH, out pointer);
          if (pointer == IntPtr.Zero) return null;

          var path = Marshal.PtrToStringUni(pointer);
          Marshal.FreeCoTaskMem(pointer);

          return path;
        }

        /// <summary>
        /// Uses the same null and thread-hopping rules as GetPath, returning the name form selected
        /// by designName.
        /// </summary>
        public static string GetName(ShellItemIdList idList, SIGDN designName)
        {
          if (idList == null || idList.IsTerminator) return null;

          if (idList.ContainsKnownId || GetApartmentState() != ApartmentState.STA)
          {
            var task = TaskUtilities.StartSTAThreadTask(() => GetNameDangerous(idList, designName));
            return task.Result;
          }

          return GetNameDangerous(idList, designName);
        }

        /// <summary>
        /// Copies the ID list to native memory for SHGetNameFromIDList and frees that copy in the
        /// finally block. On failure it builds a diagnostic from the parent's name plus the
        /// HRESULT: a parent named "C:\Data" and hr 0x80004005 give
        /// "C:\Data\&lt;hr:0x80004005&gt;". Recursing through GetName may hop threads again. When
        /// the parent resolves to null, the text is just the suffix.
        /// </summary>
        internal static string GetNameDangerous(ShellItemIdList idList, SIGDN designName)
        {
          int size;
          var pointer = idList.CopyToPointer(out size);

          try
          {
            IntPtr ptr;
            int hr = SHGetNameFromIDList(pointer, designName, out ptr).Value;
            if (hr != S_OK)
              return GetName(idList.Parent, designName) + @"\<hr:0x" + hr.ToString("X8") + ">";

            var name = Marshal.PtrToStringUni(ptr);
            Marshal.FreeCoTaskMem(ptr);
            return name;
          }
          finally
          {
            Marshal.FreeCoTaskMem(pointer);
          }
        }

        /// <summary>
        /// Delegates to the IPC server with no target and no options.
        /// </summary>
        public static void RefreshShellViews()
        {
          IpcServer.Default.RefreshShellViews(null, RefreshViewsOptions.None);
        }

        /// <summary>
        /// The parameterless overload waits for the reset to complete.
        /// </summary>
        public static void ResetThumbnails()
        {
          ResetThumbnails(true);
        }

        public static void ResetThumbnails(bool waitForCompletion)
        {
          IpcServer.Default.ResetShellThumbnail(waitForCompletion, null);
        }

        /// <summary>
        /// Maps Win32 file attributes onto shell attribute flags. A directory gets both FOLDER and
        /// FILESYSANCESTOR, and Offline maps to ISSLOW. For example, ReadOnly|Hidden gives
        /// READONLY|HIDDEN. Attributes with no branch here, such as Archive or Temporary,
        /// contribute nothing.
        /// </summary>
        public static SFGAO FromAttributes(FileAttributes attributes)
        {
          var value = SFGAO.SFGAO_NONE;
          var isFolder = attributes.HasFlag(FileAttributes.Directory);

          if (isFolder)
          {
            value |= SFGAO.SFGAO_FILESYSANCESTOR;
            value |= SFGAO.SFGAO_FOLDER;
          }

          if (attributes.HasFlag(FileAttributes.ReadOnly))
          {
            value |= SFGAO.SFGAO_READONLY;
          }

          if (attributes.HasFlag(FileAttributes.Hidden))
          {
            value |= SFGAO.SFGAO_HIDDEN;
          }

          if (attributes.HasFlag(FileAttributes.System))
          {
            value |= SFGAO.SFGAO_SYSTEM;
          }

          if (attributes.HasFlag(FileAttributes.Compressed))
          {
            value |= SFGAO.SFGAO_COMPRESSED;
          }

          if (attributes.HasFlag(FileAttributes.Encrypted))
          {
            value |= SFGAO.SFGAO_ENCRYPTED;
          }

          if (attributes.HasFlag(FileAttributes.Offline))
          {
            value |= SFGAO.SFGAO_ISSLOW;
          }

          return value;
        }

        /// <summary>
        /// Returns IntPtr.Zero when the requested system image list is unavailable. The HRESULT of
        /// GetIcon is ignored, so the handle is whatever the call wrote.
        /// </summary>
        public static IntPtr GetIconHandleFromSystemImageList(int index, SHIL shil, ILD flags = ILD.ILD_NORMAL)
        {
          var imagelist = ShellN.Extensions.GetImageList(shil);
          if (imagelist == null) return IntPtr.Zero;

          IntPtr handle;
          imagelist.GetIcon(index, flags, out handle);
          return handle;
        }

        /// <summary>
        /// IconMode values are cast straight to SHGFI bits and combined with SHGFI_ICON and
        /// SHGFI_USEFILEATTRIBUTES. The path therefore does not need to exist;
        /// FileAttributes.Normal stands in for its attributes. A zero SHGetFileInfo result gives
        /// IntPtr.Zero instead of the icon.
        /// </summary>
        public static IntPtr GetIconHandle(string path, IconMode mode = IconMode.Default)
        {
          if (path == null) throw new ArgumentNullException("path");
          var flags = (ShellN.SHGFI)mode;
          flags |= ShellN.SHGFI.SHGFI_ICON | ShellN.SHGFI.SHGFI_USEFILEATTRIBUTES;
          
          var info = new ShellN.SHFILEINFO();
          return SHGetFileInfo(path, FileAttributes.Normal, ref info, Marshal.SizeOf<ShellN.SHFILEINFO>(), flags) == IntPtr.Zero ? IntPtr.Zero : info.hIcon;
        }

        public static bool GetIconLocationFromExtension(string path, out string iconLocationPath, out int index)
          => GetIconLocationFromExtension(path, IconMode.Default, out iconLocationPath, out index);

        /// <summary>
        /// Returns false when SHGetFileInfo fails. A location of "*" means index is a system image
        /// list index, not an index into a file; that happens when the mode asked for
        /// SHGFI_SYSICONINDEX or no icon file name came back. Otherwise the icon file and its index
        /// are returned.
        /// </summary>
        public static bool GetIconLocationFromExtension(string path, IconMode mode, out string iconLocationPath, out int index)
        {
          if (path == null) throw new ArgumentNullException("path");
          iconLocationPath = null;
          index = 0;

          var flags = (ShellN.SHGFI)mode;
          flags |= ShellN.SHGFI.SHGFI_ICONLOCATION | ShellN.SHGFI.SHGFI_USEFILEATTRIBUTES;

          var info = new ShellN.SHFILEINFO();
          if (SHGetFileInfo(path, FileAttributes.Normal, ref info, Marshal.SizeOf<ShellN.SHFILEINFO>(), flags) == IntPtr.Zero) return false;

          if (flags.HasFlag(ShellN.SHGFI.SHGFI_SYSICONINDEX) || String.IsNullOrWhiteSpace(info.szDisplayName))
          {
            iconLocationPath = "*";
            index = info.iIcon;
            return true;
          }

          iconLocationPath = info.szDisplayName;
          index = info.iIcon;
          return true;
        }

        /// <summary>
        /// Uses no bind context and GIL_FORSHELL, discarding the output flags.
        /// </summary>
        public static bool GetIconLocation(string path, out string iconLocationPath, out int index)
        {
          GILOUT flags;
          return GetIconLocation(path, null, GILIN.GIL_FORSHELL, out iconLocationPath, out index, out flags);
        }

        /// <summary>
        /// Never throws for shell failures, since throwOnError is false; any result other than S_OK
        /// becomes false.
        /// </summary>
        public static bool GetIconLocation(string path, IBindCtx bindContext, GILIN inFlags, out string iconLocationPath, out int index, out GILOUT outFlags)
        {
          if (path == null) throw new ArgumentNullException("path");
          return TryGetIconLocation(path, bindContext, inFlags, false, out iconLocationPath, out index, out outFlags) == S_OK;
        }

        /// <summary>
        /// Parses the path into an item, binds it to an icon extractor through BHID_SFUIObject, and
        /// asks for the icon location in a 256-character buffer. Outputs are reset first, so on an
        /// early return they hold zero, GIL_NONE and null, with the failing HRESULT returned.
        /// </summary>
        internal static int TryGetIconLocation(string path, IBindCtx ctx, GILIN inFlags, bool throwOnError, out string location, out int index, out GILOUT outFlags)
        {
          index = 0;
          outFlags = GILOUT.GIL_NONE;
          location = null;

          int hr;

          IShellItem itemRaw;
          hr = SHCreateItemFromParsingName(path, ctx, typeof(IShellItem).GUID, out itemRaw).ThrowOnError(throwOnError);
          if (hr != S_OK) return hr;

          object iconExtractObj;
          hr = itemRaw.BindToHandler(null, BHID_SFUIObject, typeof(IExtractIconW).GUID, out iconExtractObj).ThrowOnError(throwOnError);
          if (hr != S_OK) return hr;

          var iconExtract = (IExtractIconW)iconExtractObj;

          var buffer = new StringBuilder(256);
          hr = iconExtract.GetIconLocation(inFlags, buffer, buffer.Capacity, out index, out outFlags).ThrowOnError(throwOnError);
          if (hr != S_OK) return hr;

          var text = buffer.ToString();
          // Index 0 with empty text, or a bind context carrying file system bind data, is reported
          // as "*". For example, ".txt" parsed through such a context gives location "*" and index
          // 0 instead of the handler's own location text.
          if (index == 0 && (String.IsNullOrWhiteSpace(text) || HasFileSysBindData(ctx)))
          {
            location = "*";
            return S_OK;
          }

          location = buffer.ToString();
          return S_OK;
        }

        public static Bitmap GetImageForExtension(string extension, Size size,
          SIIGBF flags = SIIGBF.SIIGBF_RESIZETOFIT, bool throwOnError = true)
        {
          // in order to have shell image for the extension, we must pass a bind context holding
          // file system bind data, indicating that the actual file does not exist.
          extension = extension ?? String.Empty;
          // The extension itself is parsed as the item name, through a bind context with
          // STGM_CREATE whose find data carries that name. The shell can then resolve a file that
          // does not exist.
          var idList = GetIdList(extension, CreateBindCtx(extension, STGM.STGM_CREATE), throwOnError: throwOnError);
          if (idList == null) return null;
          return GetImage(idList, size, flags, throwOnError);
        }

        public static Bitmap GetImage(IWithIdList idList, Size size,
          SIIGBF flags = SIIGBF.SIIGBF_RESIZETOFIT, bool throwOnError = true)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          return idList.WithPointer(ptr => GetImage(ptr, size, flags, throwOnError));
        }

        /// <summary>
        /// Converts the bitmap handle returned by GetImageHandle to a managed Bitmap. With
        /// throwOnError false, conversion exceptions are swallowed and null is returned.
        /// </summary>
        public static Bitmap GetImage(IntPtr pidl, Size size,
          SIIGBF flags = SIIGBF.SIIGBF_RESIZETOFIT, bool throwOnError = true)
        {
          var hbitmap = GetImageHandle(pidl, size, flags, throwOnError);
          if (hbitmap == IntPtr.Zero) return null;
          if (throwOnError) return ImageUtilities.GetBitmap(hbitmap, true);

          try
          {
            return ImageUtilities.GetBitmap(hbitmap, true);
          }
          catch
          {
            return null;
          }
        }

        /// <summary>
        /// Turns the ID list into a native pointer through WithPointer for the duration of the
        /// call.
        /// </summary>
        public static IntPtr GetImageHandle(IWithIdList idList, Size size,
          SIIGBF flags = SIIGBF.SIIGBF_RESIZETOFIT, bool throwOnError = true)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          return idList.WithPointer(ptr => GetImageHandle(ptr, size, flags, throwOnError));
        }

        // cf. http://blogs.msdn.com/b/oldnewthing/archive/2013/04/16/10413020.aspx
        // http://www.codeproject.com/Questions/218239/How-to-get-an-Icon-corresponding-to-a-file-type-i
        public static IntPtr GetImageHandle(IntPtr pidl, Size size, 
          SIIGBF flags = SIIGBF.SIIGBF_RESIZETOFIT, bool throwOnError = true)
        {
          // A zero pidl is rejected up front. The item is created directly as an image factory,
          // and the requested size is copied into a native SIZE before GetImage returns an
          // HBITMAP.
          if (pidl == IntPtr.Zero) throw new ArgumentException(null, "pidl");

          object obj;
          ShellN.Extensions.SHCreateItemFromIDList(pidl, typeof(ShellN.IShellItemImageFactory).GUID, out obj)
            .ThrowOnError(throwOnError);
          if (obj == null) return IntPtr.Zero;

          var imageFactory = (ShellN.IShellItemImageFactory)obj;

          IntPtr handle;
          imageFactory.GetImage(new ShellN.tagSIZE() { cx = size.Width, cy = size.Height }, flags, out handle)
            .ThrowOnError(throwOnError);

          return handle;
        }

        /// <summary>
        /// A null idList is passed on as IntPtr.Zero rather than rejected; any other list is passed
        /// as a native pointer through WithPointer.
        /// </summary>
        public static object GetViewStatePropertyBagValue(IWithIdList idList, string bagName,
          string valueName, SHGVSPB flags = SHGVSPB.SHGVSPB_NONE)
        {
          if (bagName == null) throw new ArgumentNullException("bagName");

          if (idList == null) return GetViewStatePropertyBagValue(IntPtr.Zero, bagName, valueName, flags);
          return idList.WithPointer(ptr => GetViewStatePropertyBagValue(ptr, bagName, valueName, flags));
        }

        /// <summary>
        /// Read-only lookup that ignores HRESULTs. A missing bag gives null, and the Read result is
        /// not checked, so the value is whatever Read produced, possibly null.
        /// </summary>
        public static object GetViewStatePropertyBagValue(IntPtr pidl, string bagName,
          string valueName, SHGVSPB flags = SHGVSPB.SHGVSPB_NONE)
        {
          if (bagName == null) throw new ArgumentNullException("bagName");
          if (valueName == null) throw new ArgumentNullException("valueName");

          IPropertyBag bag;
          SHGetViewStatePropertyBag(pidl, bagName, flags, typeof(IPropertyBag).GUID, out bag);

          if (bag == null) return null;

          object obj;
          bag.Read(valueName, out obj, IntPtr.Zero);
          return obj;
        }

        /// <summary>
        /// The null checks on bagName and valueName happen in the pointer overload this forwards
        /// to.
        /// </summary>
        public static int SetViewStatePropertyBagValue(IWithIdList idList, string bagName,
          string valueName, object value, SHGVSPB flags = SHGVSPB.SHGVSPB_NONE, bool throwOnError = true)
        {
          if (idList == null) return SetViewStatePropertyBagValue(IntPtr.Zero, bagName, valueName, value, flags, throwOnError);
          return idList.WithPointer(ptr => SetViewStatePropertyBagValue(ptr, bagName, valueName, value, flags, throwOnError));
        }

        /// <summary>
        /// Checks the managed Thread apartment state, unlike GetApartmentState, which asks COM for
        /// the current context.
        /// </summary>
        internal static void CheckSTAThread()
        {
          if (Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
            throw new ShellBoostException("SHB0037: This method is supported only if the current thread apartment state is STA.");
        }

        /// <summary>
        /// The STA requirement is enforced only when throwOnError is set; with it off, the call
        /// proceeds on any thread. The Write HRESULT is returned, and value is copied to a local
        /// because Write takes it by reference.
        /// </summary>
        public static int SetViewStatePropertyBagValue(IntPtr pidl, string bagName,
          string valueName, object value, SHGVSPB flags = SHGVSPB.SHGVSPB_NONE, bool throwOnError = true)
        {
          if (bagName == null) throw new ArgumentNullException("bagName");
          if (valueName == null) throw new ArgumentNullException("valueName");

          if (throwOnError) CheckSTAThread();

          IPropertyBag bag;

          var hr = SHGetViewStatePropertyBag(pidl, bagName, flags, typeof(IPropertyBag).GUID, out bag)
            .ThrowOnError(throwOnError);
          if (hr != S_OK) return hr;

          var objValue = value;
          return bag.Write(valueName, ref objValue).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// A null idList means IntPtr.Zero, as for the other view-state helpers.
        /// </summary>
        public static int ClearViewStatePropertyBag(IWithIdList idList, string bagName,
          bool throwOnError = true)
        {
          if (bagName == null) throw new ArgumentNullException("bagName");

          if (idList == null) return ClearViewStatePropertyBag(IntPtr.Zero, bagName, throwOnError);
          return idList.WithPointer(ptr => ClearViewStatePropertyBag(ptr, bagName, throwOnError));
        }

        /// <summary>
        /// Same STA rule as SetViewStatePropertyBagValue: checked only when throwing is enabled.
        /// </summary>
        public static int ClearViewStatePropertyBag(IntPtr pidl, string bagName,
          bool throwOnError = true)
        {
          if (bagName == null) throw new ArgumentNullException("bagName");

          if (throwOnError) CheckSTAThread();
          return SHClearViewStatePropertyBag(pidl, bagName).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// Broadcasts a change with no items. SHCNF_IDLIST is set only to give the null item
        /// pointers a declared type.
        /// </summary>
        public static void ChangeNotifyAllEvents()
        {
          SHChangeNotify(SHCNE.SHCNE_ALLEVENTS, SHCNF.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ChangeNotifyAssocChanged()
        {
          SHChangeNotify(SHCNE.SHCNE_ASSOCCHANGED, SHCNF.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ChangeNotify(SHCNE id, SHCNF flags)
        {
          SHChangeNotify(id, flags, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ChangeNotify(SHCNE id, SHCNF flags, ShellItemIdList item)
        {
          ChangeNotify(id, flags, item, null);
        }

        /// <summary>
        /// Adds SHCNF_IDLIST and passes each ID list's raw bytes; a null item becomes a null array.
        /// </summary>
        public static void ChangeNotify(SHCNE id, SHCNF flags, ShellItemIdList item1, ShellItemIdList item2)
        {
          SHChangeNotify(id, flags | SHCNF.SHCNF_IDLIST, item1 == null ? null : item1.Data, item2 == null ? null : item2.Data);
        }

        /// <summary>
        /// Adds SHCNF_PATHW so the strings are read as Unicode paths; the one-item overload sends
        /// null as the second item.
        /// </summary>
        public static void ChangeNotify(SHCNE id, SHCNF flags, string item)
        {
          SHChangeNotify(id, flags | SHCNF.SHCNF_PATHW, item, null);
        }

        public static void ChangeNotify(SHCNE id, SHCNF flags, string item1, string item2)
        {
          SHChangeNotify(id, flags | SHCNF.SHCNF_PATHW, item1, item2);
        }

        /// <summary>
        /// The pointer overloads add no type flag, so the caller's flags must say what the pointers
        /// refer to.
        /// </summary>
        public static void ChangeNotify(SHCNE id, SHCNF flags, IntPtr item)
        {
          SHChangeNotify(id, flags, item, IntPtr.Zero);
        }

        public static void ChangeNotify(SHCNE id, SHCNF flags, IntPtr item1, IntPtr item2)
        {
          SHChangeNotify(id, flags, item1, item2);
        }

        /// <summary>
        /// Adds SHCNF_DWORD and passes the integers as pointer-sized values, not as addresses.
        /// </summary>
        public static void ChangeNotify(SHCNE id, SHCNF flags, int item)
        {
          SHChangeNotify(id, flags | SHCNF.SHCNF_DWORD, new IntPtr(item), IntPtr.Zero);
        }

        public static void ChangeNotify(SHCNE id, SHCNF flags, int item1, int item2)
        {
          SHChangeNotify(id, flags | SHCNF.SHCNF_DWORD, new IntPtr(item1), new IntPtr(item2));
        }

        /// <summary>
        /// Copies the folder's CoTaskMem ID list into a ShellItemIdList and frees it in the finally
        /// block. Any result other than S_OK gives null.
        /// </summary>
        public static ShellItemIdList GetFolderLocation(CSIDL csidl, bool throwOnError = true)
        {
          IntPtr pidl;

          int hr = SHGetFolderLocation(IntPtr.Zero, csidl, IntPtr.Zero, 0, out pidl)
            .ThrowOnError(throwOnError);
          if (hr != S_OK) return null;

          try
          {
            return ShellItemIdList.FromPointer(pidl, Int32.MaxValue, false);
          }
          finally
          {
            Marshal.FreeCoTaskMem(pidl);
          }
        }

        /// <summary>
        /// Formats into a 64-character buffer; the unit text and decimal separator follow the
        /// user's locale.
        /// </summary>
        public static string FormatByteSize(long size)
        {
          var buffer = new StringBuilder(64);
          StrFormatByteSizeW(size, buffer, buffer.Capacity);
          return buffer.ToString();
        }

        /// <summary>
        /// Defaults to the temporary folder, a real file system folder, so the New menu can be
        /// built for it.
        /// </summary>
        public static ShellMenuItemList ExtractNewMenu(bool includeNewMenuItem, bool includeBitmaps = false)
        {
          return ExtractNewMenu(Path.GetTempPath(), includeNewMenuItem, includeBitmaps);
        }

        /// <summary>
        /// Asks only for SFGAO_FILESYSTEM. A path outside the file system gets an empty read-only
        /// list, and the private overload then skips its own file system check.
        /// </summary>
        public static ShellMenuItemList ExtractNewMenu(string path, bool includeNewMenuItem, bool includeBitmaps = false)
        {
          if (path == null) throw new ArgumentNullException("path");

          var flags = SFGAO.SFGAO_FILESYSTEM;
          var idList = GetIdList(path, ref flags, null, true);
          if (!flags.HasFlag(SFGAO.SFGAO_FILESYSTEM)) return new ShellMenuItemList { IsReadOnly = true };

          return ExtractNewMenu(idList, includeNewMenuItem, includeBitmaps, false);
        }

        /// <summary>
        /// Wraps the original exception so the cause of the failed cast stays available as the
        /// inner exception.
        /// </summary>
        internal static void ThrowNotSTA(Exception e)
        {
          throw new ShellBoostException("SHB0022: Thread must be STA to be able to execute this code.", e);
        }

        /// <summary>
        /// Public callers always get the file system check, because their ID list has not been
        /// tested yet.
        /// </summary>
        public static ShellMenuItemList ExtractNewMenu(ShellItemIdList idList, bool includeNewMenuItem, bool includeBitmaps = false)
        {
          return ExtractNewMenu(idList, includeNewMenuItem, includeBitmaps, true);
        }

        /// <summary>
        /// Flow: optionally confirm the folder is on the file system, create the New menu handler,
        /// and initialize it with the folder's ID list. Then let it fill a fresh menu, send
        /// WM_INITMENUPOPUP to its first submenu so the entries get populated, and flatten the
        /// result. The menu and native ID list are released in the finally block, after extraction
        /// has read everything it needs.
        /// </summary>
        private static ShellMenuItemList ExtractNewMenu(ShellItemIdList idList, bool includeNewMenuItem, bool includeBitmaps, bool checkFileSystem)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          if (idList.IsTerminator) throw new ArgumentException(null, "idList");

          if (checkFileSystem)
          {
            IShellItem item;
            SHCreateItemFromIDList(idList.Data, typeof(IShellItem).GUID, out item);
            if (item != null)
            {
              SFGAO attributes;
              item.GetAttributes(SFGAO.SFGAO_FILESYSTEM, out attributes);
              Marshal.ReleaseComObject(item);
              // The item is released before the test, so a non-file-system folder returns without
              // keeping a COM reference.
              if (!attributes.HasFlag(SFGAO.SFGAO_FILESYSTEM)) return new ShellMenuItemList { IsReadOnly = true };
            }
          }

          ShellN.IShellExtInit init = null;
          try
          {
            // When the handler cannot be reached as IShellExtInit from the current apartment, the
            // cast throws InvalidCastException. ThrowNotSTA turns that into a ShellBoostException.
            init = (ShellN.IShellExtInit)new NewMenu();
          }
          catch (InvalidCastException e)
          {
            ThrowNotSTA(e);
          }

          // The native ID list must stay allocated until the menu has been extracted, which is why
          // it is freed only in the finally block.
          var pidl = idList.CopyToPointer();
          init.Initialize(pidl, null, IntPtr.Zero).ThrowOnError(true);
          var menu = CreateMenu();
          try
          {
            var cm = (ShellN.IContextMenu2)init;
            // Command ids are allocated from 0 up to 32767. GetCommandString treats the same upper
            // bound as the limit of valid ids.
            cm.QueryContextMenu(menu, 0, 0, 32767, CMF.CMF_NORMAL).ThrowOnError(true);
            var subMenu = GetSubMenu(menu, 0);

            // WM_INITMENUPOPUP
            cm.HandleMenuMsg(279, subMenu, IntPtr.Zero).ThrowOnError(true);
            // includeNewMenuItem keeps the outer menu, with its single New entry holding the
            // submenu; otherwise only the submenu's entries are returned.
            var handle = includeNewMenuItem ? menu : subMenu;
            return ExtractMenu(handle, includeBitmaps, cm);
          }
          finally
          {
            DestroyMenu(menu);
            Marshal.FreeCoTaskMem(pidl);
          }
        }

        /// <summary>
        /// Builds a tree from the callback. Because the walker visits a submenu's children before
        /// calling back for the submenu item, each child is added to parent.Items first, and
        /// top-level items, whose parent is null, go into the returned list in menu order.
        /// </summary>
        public static IReadOnlyList<ShellMenuItem> ExtractMenu(string path, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");

          var list = new List<ShellMenuItem>();
          ExtractMenu(path, (parent, item) =>
          {
            if (parent == null)
            {
              list.Add(item);
            }
            else
            {
              parent.Items.Add(item);
            }
          }, throwOnError);
          return list;
        }

        /// <summary>
        /// Adapts the two-argument callback to the internal three-argument form, which also passes
        /// the context menu.
        /// </summary>
        public static int ExtractMenu(string path, Action<ShellMenuItem, ShellMenuItem> action, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");
          if (action == null) throw new ArgumentNullException("action");

          return ExtractMenu(path, (parent, item, cm) => action(parent, item), throwOnError);
        }

        /// <summary>
        /// Resolves the path to its parent folder and child-relative ID list, asks the folder for
        /// the child's IContextMenu, fills a fresh menu, and walks it. These early exits test hr
        /// &lt; 0, so S_FALSE continues. QueryContextMenu always throws on failure whatever
        /// throwOnError says, and the cast to IContextMenu2 requires the handler to support it.
        /// </summary>
        private static int ExtractMenu(string path, Action<ShellMenuItem, ShellMenuItem, ShellN.IContextMenu2> action, bool throwOnError)
        {
          IShellItem item;
          var hr = SHCreateItemFromParsingName(path, null, typeof(IShellItem).GUID, out item).ThrowOnError(throwOnError);
          if (hr < 0) return hr;

          var parentAndItem = (IParentAndItem)item;
          IntPtr parentPidl;
          IShellFolder folder;
          IntPtr childPidl;
          hr = parentAndItem.GetParentAndItem(out parentPidl, out folder, out childPidl).ThrowOnError(throwOnError);
          if (hr < 0) return hr;

          object obj;
          hr = folder.GetUIObjectOf(IntPtr.Zero, 1, new[] { childPidl }, typeof(ShellN.IContextMenu).GUID, IntPtr.Zero, out obj).ThrowOnError(throwOnError);
          if (hr < 0) return hr;

          var menu = CreateMenu();
          try
          {
            var cm = (ShellN.IContextMenu2)obj;
            cm.QueryContextMenu(menu, 0, 0, 32767, CMF.CMF_NORMAL).ThrowOnError(true);
            ExtractMenu(path, cm, menu, null, action);
            return S_OK;
          }
          finally
          {
            // The menu and both ID lists from GetParentAndItem are released only after the walk,
            // because invoked commands and verb lookups need them alive.
            DestroyMenu(menu);
            Marshal.FreeCoTaskMem(parentPidl);
            Marshal.FreeCoTaskMem(childPidl);
          }
        }

        public static void InvokeMenuItem(string path, Func<ShellMenuItem, bool> predicate)
        {
          InvokeMenuItem(path, IntPtr.Zero, predicate, true);
        }

        /// <summary>
        /// Tests the predicate on every item, including those in submenus. Each match is invoked
        /// during the walk while the menu still exists, so several matches run several commands.
        /// </summary>
        public static void InvokeMenuItem(string path, IntPtr hwnd, Func<ShellMenuItem, bool> predicate, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");
          if (predicate == null) throw new ArgumentNullException("predicate");

          ExtractMenu(path, (parent, item, cm) =>
          {
            if (predicate(item))
            {
              var info = new ShellN.CMINVOKECOMMANDINFOEX();
              info.cbSize = Marshal.SizeOf(info);
              info.hwnd = hwnd;
              // lpVerb carries the command id as an integer value rather than a pointer to a verb
              // string, which is how a command is selected by id.
              info.lpVerb = new IntPtr(ShellMenuItem.NormalizeId(item.Id));
              cm.InvokeCommand(ref info).ThrowOnError(throwOnError);
            }
          }, throwOnError);
        }

        /// <summary>
        /// Recursive walk over a menu handle. Each item's text is fetched in two passes: the first
        /// call with MIIM_STRING and no buffer reports the length in cch. A buffer is then
        /// allocated and the call repeated. Separators get neither a verb nor a submenu walk. The
        /// callback runs after an item's submenu has been walked.
        /// </summary>
        private static void ExtractMenu(string path, ShellN.IContextMenu2 cm, IntPtr menuHandle, ShellMenuItem parent, Action<ShellMenuItem, ShellMenuItem, ShellN.IContextMenu2> action)
        {
          var count = GetMenuItemCount(menuHandle);
          for (var i = 0; i < count; i++)
          {
            var info = new ShellN.MENUITEMINFO();
            info.cbSize = Marshal.SizeOf(typeof(ShellN.MENUITEMINFO));
            info.fMask = ShellN.MIIM.MIIM_STATE | ShellN.MIIM.MIIM_ID | ShellN.MIIM.MIIM_SUBMENU | ShellN.MIIM.MIIM_DATA | ShellN.MIIM.MIIM_STRING | ShellN.MIIM.MIIM_FTYPE;
            if (!GetMenuItemInfo(menuHandle, i, true, ref info)) throw new Win32Exception(Marshal.GetLastWin32Error());

            // MFT_STRING is compared with ==, so only items whose whole type equals it get the
            // second pass for their text.
            if (info.fType == MFT.MFT_STRING)
            {
              // For "Open" the first pass reports cch 4. The buffer string is then (4 + 1) * 2 =
              // 10 characters, and cch becomes 5 so the second call can write the four characters
              // and the terminator.
              info.dwTypeData = new string('\0', (info.cch + 1) * 2);
              info.cch++;
              if (!GetMenuItemInfo(menuHandle, i, true, ref info)) throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            var item = new ShellMenuItem(null);
            item.Text = info.dwTypeData;
            item.Id = info.wID;
            item.Type = info.fType;
            item.State = info.fState;
            if (!item.IsSeparator)
            {
              item.Verb = GetCommandString(cm, item.Id);
              if (info.hSubMenu != IntPtr.Zero)
              {
                ExtractMenu(path, cm, info.hSubMenu, item, action);
              }
            }

            action(parent, item, cm);
          }
        }

        /// <summary>
        /// Ids outside 0 to 32767, or a null menu, return null without any call. The Unicode verb
        /// is tried first in 512 bytes, which is 256 UTF-16 characters. The ANSI verb is tried next
        /// in 256 bytes. IsSuccess means S_FALSE also counts as found. If both fail, the result is
        /// null.
        /// </summary>
        internal static string GetCommandString(ShellN.IContextMenu2 cm, int itemId)
        {
          if (cm == null || itemId > 32767 || itemId < 0) return null;

          var buffer = Marshal.AllocCoTaskMem(512);
          try
          {
            if (cm.GetCommandString(new IntPtr(ShellMenuItem.NormalizeId(itemId)), GCS_VERBW, IntPtr.Zero, buffer, 256).IsSuccess)
              return Marshal.PtrToStringUni(buffer);
          }
          finally
          {
            Marshal.FreeCoTaskMem(buffer);
          }

          buffer = Marshal.AllocCoTaskMem(256);
          try
          {
            if (cm.GetCommandString(new IntPtr(ShellMenuItem.NormalizeId(itemId)), GCS_VERBA, IntPtr.Zero, buffer, 256).IsSuccess)
              return Marshal.PtrToStringAnsi(buffer);
          }
          finally
          {
            Marshal.FreeCoTaskMem(buffer);
          }
          return null;
        }

        /// <summary>
        /// Passes no context menu, so every item's Verb comes out null because GetCommandString
        /// returns null for a null menu.
        /// </summary>
        public static ShellMenuItemList ExtractMenu(IntPtr menuHandle, bool includeBitmaps)
        {
          if (menuHandle == IntPtr.Zero) throw new ArgumentException(null, "menuHandle");
          return ExtractMenu(menuHandle, includeBitmaps, null);
        }

        /// <summary>
        /// Builds the subitem list for each submenu before creating the item, then copies text, id,
        /// type, state and position. Index is the item's position within its own list. Each list is
        /// marked read-only once filled, so callers cannot modify the result.
        /// </summary>
        private static ShellMenuItemList ExtractMenu(IntPtr menuHandle, bool includeBitmaps, ShellN.IContextMenu2 cm)
        {
          var list = new ShellMenuItemList();
          var count = GetMenuItemCount(menuHandle);
          for (var i = 0; i < count; i++)
          {
            var info = new ShellN.MENUITEMINFO();
            info.cbSize = Marshal.SizeOf(typeof(ShellN.MENUITEMINFO));
            info.fMask = ShellN.MIIM.MIIM_STATE | ShellN.MIIM.MIIM_ID | ShellN.MIIM.MIIM_SUBMENU | ShellN.MIIM.MIIM_DATA | ShellN.MIIM.MIIM_STRING | ShellN.MIIM.MIIM_BITMAP | ShellN.MIIM.MIIM_FTYPE;
            if (!GetMenuItemInfo(menuHandle, i, true, ref info)) throw new Win32Exception(Marshal.GetLastWin32Error());

            if (info.fType == MFT.MFT_STRING)
            {
              info.dwTypeData = new string('\0', (info.cch + 1) * 2);
              info.cch++;
              if (!GetMenuItemInfo(menuHandle, i, true, ref info)) throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            var subItems = info.hSubMenu != IntPtr.Zero ? ExtractMenu(info.hSubMenu, includeBitmaps, cm) : null;

            var item = new ShellMenuItem(null);
            item.Items.AddRange(subItems);
            item.Text = info.dwTypeData;
            item.Id = info.wID;
            item.Type = info.fType;
            item.State = info.fState;
            item.Index = list.Count;
            // ShellMenuItem.IsBitmap decides whether hbmpItem is a real bitmap, copied only when
            // includeBitmaps is set, or a predefined HBMMENU code that is stored as BitmapCode.
            if (ShellMenuItem.IsBitmap(info.hbmpItem))
            {
              if (includeBitmaps)
              {
                item.Bitmap = ShellMenuItem.GetBitmap(info.hbmpItem);
              }
            }
            else
            {
              item.BitmapCode = (HBMMENU)info.hbmpItem.ToInt32();
            }

            if (!item.IsSeparator)
            {
              item.Verb = GetCommandString(cm, ShellMenuItem.NormalizeId(item.Id));
            }

            item.Items.IsReadOnly = true;
            list.Add(item);
          }

          list.IsReadOnly = true;
          return list;
        }

        /// <summary>
        /// Parses an icon location such as "shell32.dll,-4" into index -4 and path "shell32.dll".
        /// The native call writes a terminator into the string buffer it receives, so a separate
        /// copy is passed to keep the caller's string unchanged. The managed string keeps its full
        /// length, which is why it is cut at the last '\0'.
        /// </summary>
        public static int ParseIconLocationPath(string location, out string path)
        {
          if (location == null) throw new ArgumentNullException("location");

          path = String.Copy(location);
          var index = PathParseIconLocation(path);
          var pos = path.LastIndexOf('\0');
          if (pos >= 0)
          {
            path = path.Substring(0, pos);
          }
          return index;
        }

        /// <summary>
        /// Casts the item to IPersistIDList, copies its CoTaskMem ID list into a ShellItemIdList
        /// and frees the native copy. A zero pointer gives null.
        /// </summary>
        internal static ShellItemIdList GetIdList(IShellItem item)
        {
          var persist = (IPersistIDList)item;
          IntPtr pidl;
          persist.GetIDList(out pidl);
          if (pidl == IntPtr.Zero) return null;

          var idList = ShellItemIdList.FromPointer(pidl, Int32.MaxValue, false);
          Marshal.FreeCoTaskMem(pidl);
          return idList;
        }

        /// <summary>
        /// The HRESULT is ignored; a zero name pointer gives null, and the CoTaskMem string is
        /// freed after copying.
        /// </summary>
        internal static string GetDisplayName(IShellItem item, SIGDN name)
        {
          IntPtr pointer;
          item.GetDisplayName(name, out pointer);
          if (pointer == IntPtr.Zero) return null;

          var text = Marshal.PtrToStringUni(pointer);
          Marshal.FreeCoTaskMem(pointer);
          return text;
        }

        public static IDataObject CreateDataObject(ShellItemIdList idList, bool throwOnError = true)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          return CreateDataObject(new ShellItemIdList[] { idList }, throwOnError);
        }

        /// <summary>
        /// Each ID list is copied to a fresh native pointer. freePidls is true, so these copies are
        /// released once the data object has been created.
        /// </summary>
        public static IDataObject CreateDataObject(IEnumerable<ShellItemIdList> idLists, bool throwOnError = true)
        {
          if (idLists == null) throw new ArgumentNullException("idLists");
          return CreateDataObject(idLists.Select(i => i.CopyToPointer()), true, throwOnError);
        }

        public static IDataObject CreateDataObject(string path, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");
          return CreateDataObject(new string[] { path }, throwOnError);
        }

        /// <summary>
        /// Paths that fail to parse are skipped when throwOnError is false; if none parse, the
        /// empty set makes the result null.
        /// </summary>
        public static IDataObject CreateDataObject(IEnumerable<string> paths, bool throwOnError = true)
        {
          if (paths == null) throw new ArgumentNullException("paths");

          var idLists = new List<ShellItemIdList>();
          foreach (var path in paths)
          {
            var idList = GetIdList(path, null, throwOnError);
            if (idList != null)
            {
              idLists.Add(idList);
            }
          }

          return CreateDataObject(idLists.Select(i => i.CopyToPointer()), true, throwOnError);
        }

        public static IDataObject CreateDataObject(IntPtr pidl, bool throwOnError = true)
        {
          if (pidl == IntPtr.Zero) throw new ArgumentException(null, "pidl");
          return CreateDataObject(new IntPtr[] { pidl }, throwOnError);
        }

        /// <summary>
        /// Caller-owned pointers are passed with freePidls false, so they are never freed here.
        /// </summary>
        public static IDataObject CreateDataObject(IEnumerable<IntPtr> pidls, bool throwOnError = true)
        {
          return CreateDataObject(pidls, false, throwOnError);
        }

        /// <summary>
        /// Materializes the pointers once with ToArray; with the lazy Select overloads this is
        /// where the native copies are made. An empty set returns null. Otherwise a shell item
        /// array is built and bound to BHID_DataObject, and any result other than S_OK gives null.
        /// The finally block frees owned pointers whether or not creation succeeded.
        /// </summary>
        private static IDataObject CreateDataObject(IEnumerable<IntPtr> pidls, bool freePidls, bool throwOnError)
        {
          if (pidls == null) throw new ArgumentNullException("pidls");

          var array = pidls.ToArray();
          if (array.Length == 0) return null;

          try
          {
            ShellN.IShellItemArray items;
            var hr = SHCreateShellItemArrayFromIDLists(array.Length, array, out items).ThrowOnError(throwOnError);
            if (hr != S_OK) return null;

            object obj;
            hr = items.BindToHandler(null, BHID_DataObject, typeof(IDataObject).GUID, out obj).ThrowOnError(throwOnError);
            if (hr != S_OK) return null;

            return (IDataObject)obj;
          }
          finally
          {
            if (freePidls)
            {
              foreach (var pidl in array)
              {
                if (pidl != IntPtr.Zero)
                {
                  Marshal.FreeCoTaskMem(pidl);
                }
              }
            }
          }
        }

        public static bool OpenPropertySheet(string path, string caption = null, bool throwOnError = true)
        {
          if (path == null) throw new ArgumentNullException("path");
          return OpenPropertySheet(new string[] { path }, caption, throwOnError);
        }

        /// <summary>
        /// throwOnError applies only to building the data object; a failed data object gives false
        /// without opening a sheet.
        /// </summary>
        public static bool OpenPropertySheet(IEnumerable<string> paths, string caption = null, bool throwOnError = true)
        {
          if (paths == null) throw new ArgumentNullException("paths");

          var dataObject = CreateDataObject(paths, throwOnError);
          if (dataObject == null) return false;
          return OpenPropertySheet(dataObject, caption);
        }

        public static bool OpenPropertySheet(ShellItemIdList idList, string caption = null, bool throwOnError = true)
        {
          if (idList == null) throw new ArgumentNullException("idList");
          return OpenPropertySheet(new ShellItemIdList[] { idList }, caption, throwOnError);
        }

        public static bool OpenPropertySheet(IEnumerable<ShellItemIdList> idLists, string caption = null, bool throwOnError = true)
        {
          if (idLists == null) throw new ArgumentNullException("idLists");

          var dataObject = CreateDataObject(idLists, throwOnError);
          if (dataObject == null) return false;
          return OpenPropertySheet(dataObject, caption);
        }

        public static bool OpenPropertySheet(IntPtr pidl, string caption = null, bool throwOnError = true)
        {
          if (pidl == IntPtr.Zero) throw new ArgumentException(null, "pidl");
          return OpenPropertySheet(new IntPtr[] { pidl }, caption, throwOnError);
        }

        public static bool OpenPropertySheet(IEnumerable<IntPtr> pidls, string caption = null, bool throwOnError = true)
        {
          if (pidls == null) throw new ArgumentNullException("pidls");

          var dataObject = CreateDataObject(pidls, throwOnError);
          if (dataObject == null) return false;
          return OpenPropertySheet(dataObject, caption);
        }

        /// <summary>
        /// An empty key collection is passed as null with a count of zero. The default CLSID falls
        /// back to CLSID_ShellFileDefExt, no browser is passed, and startPage may be null. The
        /// boolean result comes straight from SHOpenPropSheet.
        /// </summary>
        public static bool OpenPropertySheet(IDataObject dataObject, string caption = null, IEnumerable<IntPtr> registryKeysHandles = null, Guid? defaultClsid = null, string startPage = null)
        {
          if (dataObject == null) throw new ArgumentNullException("dataObject");

          IntPtr[] keys = null;
          if (registryKeysHandles != null)
          {
            var array = registryKeysHandles.ToArray();
            if (array.Length != 0)
            {
              keys = array;
            }
          }

          var count = keys != null ? keys.Length : 0;
          return SHOpenPropSheet(caption, keys, count, defaultClsid ?? CLSID_ShellFileDefExt, dataObject, null, startPage);
        }

        public static string LoadIndirectString(string source, int bufferSize = 1024)
        {
          if (String.IsNullOrEmpty(source) || source[0] != '@') return source;

          var buffer = new StringBuilder(bufferSize);
          SHLoadIndirectString(source, buffer, buffer.Capacity, IntPtr.Zero);
          return buffer.ToString();
        }

        /// <summary>
        /// Null sorts before any string and two nulls compare equal, so the native comparison never
        /// receives null.
        /// </summary>
        public static int StringCompareLogical(string string1, string string2)
        {
          if (string1 == null) return string2 == null ? 0 : -1;
          if (string2 == null) return 1;
          return StrCmpLogicalW(string1, string2);
        }

        /// <summary>
        /// Uses the same null ordering as StringCompareLogical, but falls back to a plain
        /// case-insensitive comparison when NoStrCmpLogical reports the policy set.
        /// </summary>
        public static int ShellStringCompare(string string1, string string2)
        {
          if (string1 == null) return string2 == null ? 0 : -1;
          if (string2 == null) return 1;
          if (NoStrCmpLogical()) return StrCmpIW(string1, string2);
          return StrCmpLogicalW(string1, string2);
        }

        public static bool NoStrCmpLogical()
        {
          // REST_NOSTRCMPLOGICAL
          return SHRestricted(0x4000007E) != 0;
        }

        /// <summary>
        /// Asks COM for the current object context and its apartment type. Any missing interface or
        /// failing HRESULT gives Unknown, and MAINSTA is reported as STA.
        /// </summary>
        public static ApartmentState GetApartmentState()
        {
          lock (new object())
          {
            object obj;
            CoGetObjectContext(typeof(IComThreadingInfo).GUID, out obj);
            if (obj == null) return ApartmentState.Unknown;

            var info = obj as IComThreadingInfo;
            if (info == null) return ApartmentState.Unknown;

            APTTYPE type;
            if (info.GetCurrentApartmentType(out type) < 0) return ApartmentState.Unknown;

            switch (type)
            {
              case APTTYPE.APTTYPE_STA:
              case APTTYPE.APTTYPE_MAINSTA:
                return ApartmentState.STA;

              case APTTYPE.APTTYPE_MTA:
                return ApartmentState.MTA;

              default:
                return ApartmentState.Unknown;
            }
          }
        }

        /// <summary>
        /// Translates FileMode, FileAccess and FileShare into STGM bits, starting from STGM_DIRECT.
        /// For example, Create with Read access and FileShare.Read first upgrades access to
        /// ReadWrite, giving DIRECT|CREATE|READWRITE|SHARE_DENY_WRITE. Append and Truncate force
        /// write access but add no STGM_CREATE. FileShare.ReadWrite adds no share bits at all.
        /// </summary>
        public static STGM GetStorageMode(FileMode mode, FileAccess access, FileShare share)
        {
          if (access == FileAccess.Read &&
            (mode == FileMode.Append || mode == FileMode.Create || mode == FileMode.CreateNew || mode == FileMode.OpenOrCreate || mode == FileMode.Truncate))
          {
            access = FileAccess.ReadWrite;
          }

          var stgm = STGM.STGM_DIRECT;
          if (mode == FileMode.CreateNew || mode == FileMode.Create || mode == FileMode.OpenOrCreate)
          {
            stgm |= STGM.STGM_CREATE;
          }

          if (access == FileAccess.Write)
          {
            stgm |= STGM.STGM_WRITE;
          }
          else if (access == FileAccess.ReadWrite)
          {
            stgm |= STGM.STGM_READWRITE;
          }

          if (share == FileShare.None)
          {
            stgm |= STGM.STGM_SHARE_EXCLUSIVE;
          }
          else
          {
            if (!share.HasFlag(FileShare.Write))
            {
              stgm |= STGM.STGM_SHARE_DENY_WRITE;
            }

            if (!share.HasFlag(FileShare.Read))
            {
              stgm |= STGM.STGM_SHARE_DENY_READ;
            }
          }
          return stgm;
        }

        /// <summary>
        /// Builds WIN32_FIND_DATA describing a possibly nonexistent file, from the file-name part
        /// of name and any supplied size, attributes and times. Each 64-bit value is split into
        /// high and low halves: a length of 5,000,000,000 gives high 1 and low 0x2A05F200. Unset
        /// values keep their default of zero.
        /// </summary>
        public static IBindCtx CreateBindCtx(string name, STGM? mode = null, long? length = null, FileAttributes? attributes = null, DateTime? lastWriteTime = null, DateTime? creationTime = null, DateTime? lastAccessTime = null, bool throwOnError = true)
        {
          if (name == null) throw new ArgumentNullException("name");

          var data = new WIN32_FIND_DATA();
          data.cFileName = Path.GetFileName(name);
          if (length.HasValue)
          {
            data.fileSizeHigh = (uint)(length.Value >> 32);
            data.fileSizeLow = (uint)(length.Value & 0xFFFFFFFF);
          }

          if (attributes.HasValue)
          {
            data.fileAttributes = attributes.Value;
          }

          if (lastWriteTime.HasValue)
          {
            var fileTime = Conversions.ToPositiveFileTime(lastWriteTime.Value);
            data.ftLastWriteTimeHigh = (uint)(fileTime >> 32);
            data.ftLastWriteTimeLow = (uint)(fileTime & 0xFFFFFFFF);
          }

          if (creationTime.HasValue)
          {
            var fileTime = Conversions.ToPositiveFileTime(creationTime.Value);
            data.ftCreationTimeHigh = (uint)(fileTime >> 32);
            data.ftCreationTimeLow = (uint)(fileTime & 0xFFFFFFFF);
          }

          if (lastAccessTime.HasValue)
          {
            var fileTime = Conversions.ToPositiveFileTime(lastAccessTime.Value);
            data.ftLastAccessTimeHigh = (uint)(fileTime >> 32);
            data.ftLastAccessTimeLow = (uint)(fileTime & 0xFFFFFFFF);
          }

          return CreateBindCtx(ref data, mode, throwOnError);
        }

        /// <summary>
        /// GetObjectParam throws when nothing is registered under the key, so any exception means
        /// no bind data. The key must match the one CreateBindCtx registers.
        /// </summary>
        private static bool HasFileSysBindData(IBindCtx ctx)
        {
          if (ctx == null) return false;

          try
          {
            object obj;
            ctx.GetObjectParam("File System Bind Data", out obj);
            return obj != null;
          }
          catch
          {
            return false;
          }
        }

        /// <summary>
        /// Creates the file system bind data through the IPC server, loads the find data, and
        /// registers it under a fixed key on a new bind context. With throwOnError false, a failed
        /// registration is swallowed and the context is returned without bind data.
        /// </summary>
        private static IBindCtx CreateBindCtx(ref WIN32_FIND_DATA data, STGM? mode = null, bool throwOnError = true)
        {
          var bindData = IpcServer.Default.CreateFileSystemBindData2();
          bindData.SetFindData(ref data);
          var ctx = CreateBindCtx(mode, throwOnError);
          if (ctx != null)
          {
            if (throwOnError)
            {
              ctx.RegisterObjectParam("File System Bind Data", bindData);
            }
            else
            {
              try
              {
                ctx.RegisterObjectParam("File System Bind Data", bindData);
              }
              catch
              {
              }
            }
          }
          return ctx;
        }

        /// <summary>
        /// Builds the STGM mode with GetStorageMode before creating the context.
        /// </summary>
        public static IBindCtx CreateBindCtx(FileMode mode, FileAccess access, FileShare share, bool throwOnError = true)
        {
          return CreateBindCtx(GetStorageMode(mode, access, share), throwOnError);
        }

        /// <summary>
        /// Without a mode, the context keeps default bind options. With one, grfMode is set, and
        /// cbStruct carries the structure size that COM expects. With throwOnError false, a failing
        /// SetBindOptions is ignored.
        /// </summary>
        public static IBindCtx CreateBindCtx(STGM? mode = null, bool throwOnError = true)
        {
          IBindCtx ctx;
          var hr = CreateBindCtx(0, out ctx).ThrowOnError(throwOnError);
          if (hr != S_OK) return null;

          if (mode.HasValue)
          {
            var options = new System.Runtime.InteropServices.ComTypes.BIND_OPTS();
            options.cbStruct = Marshal.SizeOf<System.Runtime.InteropServices.ComTypes.BIND_OPTS>();
            options.grfMode = (int)mode.Value;
            if (throwOnError)
            {
              ctx.SetBindOptions(ref options);
            }
            else
            {
              try
              {
                ctx.SetBindOptions(ref options);
              }
              catch
              {
              }
            }
          }
          return ctx;
        }

        /// <summary>
        /// Wraps the native stream in a managed Stream. A null native stream throws
        /// OutOfMemoryException only when throwOnError is set; otherwise the result is null.
        /// </summary>
        public static Stream CreateMemoryStream(bool throwOnError = true)
        {
          var stream = CreateNativeMemoryStream();
          if (stream == null)
          {
            if (throwOnError) throw new OutOfMemoryException();
            return null;
          }
          return new StreamOnIStream(stream);
        }

        public static IStream CreateNativeMemoryStream()
        {
          return SHCreateMemStream(IntPtr.Zero, 0);
        }

        /// <summary>
        /// Sites sited on site for the duration of action and clears the site in the finally block,
        /// even when action throws. A null site or object, or an object without IObjectWithSite,
        /// just runs action unsited.
        /// </summary>
        public static void WithSite(this object sited, object site, Action action, bool throwOnError = true)
        {
          if (action == null) throw new ArgumentNullException("action");

          if (site == null || sited == null)
          {
            action();
            return;
          }

          var withSite = sited as ShellN.IObjectWithSite;
          if (withSite != null)
          {
            withSite.SetSite(site).ThrowOnError(throwOnError);
          }

          try
          {
            action();
          }
          finally
          {
            if (withSite != null)
            {
              withSite.SetSite(null).ThrowOnError(throwOnError);
            }
          }
        }

        /// <summary>
        /// Same siting rules as the Action overload, returning func's result.
        /// </summary>
        public static T WithSite<T>(this object sited, object site, Func<T> func, bool throwOnError = true)
        {
          if (func == null) throw new ArgumentNullException("func");

          if (site == null || sited == null) return func();

          var withSite = sited as ShellN.IObjectWithSite;
          if (withSite != null)
          {
            withSite.SetSite(site).ThrowOnError(throwOnError);
          }

          try
          {
            return func();
          }
          finally
          {
            if (withSite != null)
            {
              withSite.SetSite(null).ThrowOnError(throwOnError);
            }
          }
        }

        public static int ExtractIconsCount(string iconFilePath)
        {
          if (iconFilePath == null) throw new ArgumentNullException("iconFilePath");
          // Index -1 makes ExtractIcon return the icon count instead of a handle.
          return ExtractIcon(IntPtr.Zero, iconFilePath, -1).ToInt32();
        }

        /// <summary>
        /// Requests only the large icon, at the given size and index. Any result other than S_OK
        /// gives IntPtr.Zero.
        /// </summary>
        public static IntPtr ExtractIcon(string iconFilePath, int index, int size = 0, GILIN flags = GILIN.GIL_NONE, bool throwOnError = true)
        {
          if (iconFilePath == null) throw new ArgumentNullException("iconFilePath");

          IntPtr handle;
          var hr = SHDefExtractIcon(iconFilePath, index, flags, out handle, IntPtr.Zero, size).ThrowOnError(throwOnError);
          if (hr != S_OK) return IntPtr.Zero;
          return handle;
        }

        /// <summary>
        /// Used when handling a change message delivered with SHCNRF_NewDelivery. On success, the
        /// two affected ID lists are copied into managed lists from the consecutive pointers the
        /// lock returned. The returned lock must later go to ChangeNotificationUnlock. A zero lock
        /// gives a zero event and null lists.
        /// </summary>
        public static IntPtr ChangeNotificationLock(IntPtr changeHandle, int processId, out ShellItemIdList idList1, out ShellItemIdList idList2, out SHCNE @event)
        {
          idList1 = null;
          idList2 = null;

          IntPtr pidls;
          var lockHandle = SHChangeNotification_Lock(changeHandle, processId, out pidls, out @event);
          if (lockHandle == IntPtr.Zero)
          {
            @event = 0;
            return IntPtr.Zero;
          }

          if (pidls != IntPtr.Zero)
          {
            idList1 = ShellItemIdList.FromPointer(Marshal.ReadIntPtr(pidls), Int32.MaxValue, false);
            idList2 = ShellItemIdList.FromPointer(Marshal.ReadIntPtr(pidls + IntPtr.Size), Int32.MaxValue, false);
          }
          return lockHandle;
        }

        public static bool ChangeNotificationUnlock(IntPtr @lock)
        {
          return SHChangeNotification_Unlock(@lock);
        }

        public static bool ChangeNotifyDeregister(uint id)
        {
          return SHChangeNotifyDeregister(id);
        }

        /// <summary>
        /// Always adds SHCNRF_NewDelivery, so message handlers must use ChangeNotificationLock and
        /// ChangeNotificationUnlock to read events. Each entry's ID list is copied to native memory
        /// and freed in the finally block after registration returns. With no entries, a single
        /// zeroed entry is registered, with a null ID list and no recursion. A result of zero means
        /// registration failed.
        /// </summary>
        public static uint ChangeNotifyRegister(IntPtr hwnd, SHCNE events, int message, IEnumerable<ChangeNotifyEntry> entries, SHCNRF flags = SHCNRF.SHCNRF_InterruptLevel | SHCNRF.SHCNRF_ShellLevel)
        {
          flags |= SHCNRF.SHCNRF_NewDelivery;
          var list = new List<SHChangeNotifyEntry>();
          if (entries != null)
          {
            foreach (var entry in entries)
            {
              var native = new SHChangeNotifyEntry();
              native.fRecursive = entry.IsRecursive;
              if (entry.IdList != null)
              {
                native.pidl = entry.IdList.CopyToPointer();
              }
              list.Add(native);
            }
          }

          try
          {
            if (list.Count == 0) return SHChangeNotifyRegister(hwnd, flags, events, message, 1, new SHChangeNotifyEntry[1]);
            return SHChangeNotifyRegister(hwnd, flags, events, message, list.Count, list.ToArray());
          }
          finally
          {
            foreach (var native in list)
            {
              Marshal.FreeCoTaskMem(native.pidl);
            }
          }
        }

        /// <summary>
        /// Goes through IBindCtxRaw because the managed IBindCtx.SetBindOptions only accepts
        /// BIND_OPTS. The structure is copied into native memory, and cbStruct is sent exactly as
        /// the caller set it.
        /// </summary>
        public static int SetBindOptions(this IBindCtx bindContext, BIND_OPTS3 options, bool throwOnError = true)
        {
          if (bindContext == null) throw new ArgumentNullException("bindContext");

          var raw = (IBindCtxRaw)bindContext;
          using (var memory = new ShellN.ComMemory(options))
          {
            var hr = raw.SetBindOptions(memory.Pointer);
            return hr.ThrowOnError(throwOnError);
          }
        }

        public static int SetBindOptions(this IBindCtx bindContext, BIND_OPTS2 options, bool throwOnError = true)
        {
          if (bindContext == null) throw new ArgumentNullException("bindContext");

          var raw = (IBindCtxRaw)bindContext;
          using (var memory = new ShellN.ComMemory(options))
          {
            var hr = raw.SetBindOptions(memory.Pointer);
            return hr.ThrowOnError(throwOnError);
          }
        }

        /// <summary>
        /// Sets cbStruct to the BIND_OPTS2 size so the callee knows how much to fill, then copies
        /// the structure back only on success. On failure, options keeps its defaults plus
        /// cbStruct.
        /// </summary>
        public static int GetBindOptions(this IBindCtx bindContext, out BIND_OPTS2 options, bool throwOnError = true)
        {
          options = new BIND_OPTS2();
          if (bindContext == null) throw new ArgumentNullException("bindContext");

          var raw = (IBindCtxRaw)bindContext;
          options.cbStruct = Marshal.SizeOf<BIND_OPTS2>();
          using (var memory = new ShellN.ComMemory(options))
          {
            var hr = raw.GetBindOptions(memory.Pointer);
            if (hr.IsSuccess)
            {
              options = memory.ToStructure<BIND_OPTS2>();
            }
            return hr.ThrowOnError(throwOnError);
          }
        }

        /// <summary>
        /// Same as the BIND_OPTS2 overload, sized for BIND_OPTS3.
        /// </summary>
        public static int GetBindOptions(this IBindCtx bindContext, out BIND_OPTS3 options, bool throwOnError = true)
        {
          options = new BIND_OPTS3();
          if (bindContext == null) throw new ArgumentNullException("bindContext");

          var raw = (IBindCtxRaw)bindContext;
          options.cbStruct = Marshal.SizeOf<BIND_OPTS3>();
          using (var memory = new ShellN.ComMemory(options))
          {
            var hr = raw.GetBindOptions(memory.Pointer);
            if (hr.IsSuccess)
            {
              options = memory.ToStructure<BIND_OPTS3>();
            }
            return hr.ThrowOnError(throwOnError);
          }
        }

        public static int EnsureBindCtxPropertyBag(this IBindCtx bindContext, bool throwOnError = true)
        {
          object store;
          return EnsureBindCtxPropertyBag(bindContext, out store, throwOnError);
        }

        /// <summary>
        /// Reuses a property store already registered under "SHBindCtxPropertyBag", treating the
        /// exception GetObjectParam throws for a missing key as none. Otherwise it creates an
        /// in-memory property store and registers it. With throwOnError false, a failed
        /// registration returns E_FAIL. store returns the object in use either way.
        /// </summary>
        public static int EnsureBindCtxPropertyBag(this IBindCtx bindContext, out object store, bool throwOnError = true)
        {
          if (bindContext == null) throw new ArgumentNullException("bindContext");

          store = null;
          object existing = null;
          try
          {
            bindContext.GetObjectParam("SHBindCtxPropertyBag", out existing);
          }
          catch
          {
          }

          store = existing;
          if (existing == null)
          {
            IPropertyStore propertyStore;
            var hr = MemoryPropertyStore.PSCreateMemoryPropertyStore(typeof(IPropertyStore).GUID, out propertyStore).ThrowOnError(throwOnError);
            if (hr != S_OK) return hr;

            store = propertyStore;
            if (throwOnError)
            {
              bindContext.RegisterObjectParam("SHBindCtxPropertyBag", store);
            }
            else
            {
              try
              {
                bindContext.RegisterObjectParam("SHBindCtxPropertyBag", store);
              }
              catch
              {
                return E_FAIL;
              }
            }
          }
          return S_OK;
        }

        /// <summary>
        /// Writes value into the bind context's shared store. That store is cast to IPropertyBag,
        /// so it must support that interface for the write to work.
        /// </summary>
        public static int AddToBindCtx(this IBindCtx bindContext, string name, object value, bool throwOnError = true)
        {
          if (bindContext == null) throw new ArgumentNullException("bindContext");
          if (name == null) throw new ArgumentNullException("name");

          object store;
          var hr = EnsureBindCtxPropertyBag(bindContext, out store, throwOnError);
          if (hr != S_OK) return hr;

          var bag = (IPropertyBag)store;
          var objValue = value;
          return bag.Write(name, ref objValue).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// Objects without IAccessibleObject get E_NOINTERFACE, and no exception is thrown for that
        /// case even when throwOnError is set.
        /// </summary>
        public static int SetAccessibleName(object obj, string name, bool throwOnError = true)
        {
          var accessible = obj as ShellN.IAccessibleObject;
          if (accessible == null) return E_NOINTERFACE;
          return accessible.SetAccessibleName(name).ThrowOnError(throwOnError);
        }
    }
}
