using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Imaging;

/// <summary>The shell's stock icons (SHGetStockIconInfo).</summary>
public static class StockIcons
{
    private const uint ShgsfiIcon = 0x000000100;
    private const uint ShgsfiLargeIcon = 0x000000000;
    private const uint ShgsfiSmallIcon = 0x000000001;

    /// <summary>Stock icon ids (SHSTOCKICONID).</summary>
    public enum SHSTOCKICONID : uint
    {
        SIID_DOCNOASSOC = 0,
        SIID_DOCASSOC = 1,
        SIID_FOLDER = 3,
        SIID_FOLDEROPEN = 4,
    }

    public enum IconSize
    {
        Small,
        Large,
    }

    /// <summary>A copy of the stock icon, which the caller disposes.</summary>
    /// <exception cref="Win32Exception">The shell has no such icon.</exception>
    public static Icon GetStockIcon(SHSTOCKICONID id, IconSize size)
    {
        var info = new StockIconInfo { cbSize = (uint)Marshal.SizeOf(typeof(StockIconInfo)) };
        var result = SHGetStockIconInfo(id, ShgsfiIcon | (size == IconSize.Small ? ShgsfiSmallIcon : ShgsfiLargeIcon), ref info);
        if (result != 0)
            throw new Win32Exception(result);
        return NativeIcons.TakeIcon(info.hIcon);
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct StockIconInfo
    {
        public uint cbSize;
        public IntPtr hIcon;
        public int iSysIconIndex;
        public int iIcon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szPath;
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern int SHGetStockIconInfo(SHSTOCKICONID id, uint flags, ref StockIconInfo info);
}
