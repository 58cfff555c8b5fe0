// Stand-in (continued): the shell's context-menu COM interfaces and the types they take, as a
// context-menu handler implements them (Explorer, which calls them, isn't here).
using System;
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace Vanara.PInvoke
{
    public static partial class Shell32
    {
        /// <summary>How the shell asks for a context menu.</summary>
        [Flags]
        public enum CMF : uint
        {
            CMF_NORMAL = 0x00000000,
            CMF_DEFAULTONLY = 0x00000001,
            CMF_VERBSONLY = 0x00000002,
            CMF_EXPLORE = 0x00000004,
            CMF_EXTENDEDVERBS = 0x00000100,
        }

        /// <summary>Which fields of <see cref="CMINVOKECOMMANDINFOEX"/> are valid.</summary>
        [Flags]
        public enum CMIC : uint
        {
            CMIC_MASK_UNICODE = 0x00004000,
            CMIC_MASK_PTINVOKE = 0x20000000,
        }

        /// <summary>Which string <see cref="IContextMenu.GetCommandString"/> is asked for.</summary>
        public enum GCS : uint
        {
            GCS_VERBA = 0x00000000,
            GCS_HELPTEXTA = 0x00000001,
            GCS_VALIDATEA = 0x00000002,
            GCS_VERBW = 0x00000004,
            GCS_HELPTEXTW = 0x00000005,
            GCS_VALIDATEW = 0x00000006,
        }

        /// <summary>The command the shell invokes: a verb (string or offset from the first command id).</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CMINVOKECOMMANDINFOEX
        {
            public uint cbSize;
            public CMIC fMask;
            public HWND hwnd;
            public ResourceId lpVerb;
            [MarshalAs(UnmanagedType.LPStr)] public string lpParameters;
            [MarshalAs(UnmanagedType.LPStr)] public string lpDirectory;
            public int nShow;
            public uint dwHotKey;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.LPStr)] public string lpTitle;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpVerbW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpParametersW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpDirectoryW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpTitleW;
            public System.Drawing.Point ptInvoke;
        }

        [ComImport, Guid("000214e4-0000-0000-c000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IContextMenu
        {
            [PreserveSig]
            HRESULT QueryContextMenu(HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

            [PreserveSig]
            HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            HRESULT GetCommandString([In] IntPtr idCmd, GCS uType, [In, Optional] IntPtr pReserved, [Out] IntPtr pszName, uint cchMax);
        }

        [ComImport, Guid("000214f4-0000-0000-c000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IContextMenu2 : IContextMenu
        {
            [PreserveSig]
            new HRESULT QueryContextMenu(HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

            [PreserveSig]
            new HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            new HRESULT GetCommandString([In] IntPtr idCmd, GCS uType, [In, Optional] IntPtr pReserved, [Out] IntPtr pszName, uint cchMax);

            [PreserveSig]
            HRESULT HandleMenuMsg(uint uMsg, [In] IntPtr wParam, [In] IntPtr lParam);
        }

        [ComImport, Guid("bcfce0a0-ec17-11d0-8d10-00a0c90f2719"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IContextMenu3 : IContextMenu2
        {
            [PreserveSig]
            new HRESULT QueryContextMenu(HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

            [PreserveSig]
            new HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            new HRESULT GetCommandString([In] IntPtr idCmd, GCS uType, [In, Optional] IntPtr pReserved, [Out] IntPtr pszName, uint cchMax);

            [PreserveSig]
            new HRESULT HandleMenuMsg(uint uMsg, [In] IntPtr wParam, [In] IntPtr lParam);

            [PreserveSig]
            HRESULT HandleMenuMsg2(uint uMsg, IntPtr wParam, IntPtr lParam, out IntPtr result);
        }
    }
}
