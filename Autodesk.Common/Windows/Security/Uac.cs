using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Autodesk.Common.Windows.Security;

/// <summary>
/// The process's elevation state. On Windows it is read from the process token (User Account
/// Control); elsewhere the administrator is root and the admin groups are sudo, wheel and admin.
/// </summary>
public static class Uac
{
    private const int TokenElevationTypeClass = 18;
    private const int TokenElevationClass = 20;
    private const int TokenLinkedTokenClass = 19;
    private const int TokenElevationTypeLimited = 3;
    private const uint TokenQuery = 0x0008;
    private static readonly string[] UnixAdminGroups = { "sudo", "wheel", "admin", "root" };

    private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>True when the process acts with the administrators' rights (an elevated token on Windows, root elsewhere).</summary>
    public static bool IsRunningAsAdmin()
    {
        if (!IsWindows)
            return geteuid() == 0;
        using var identity = WindowsIdentity.GetCurrent();
        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>True when the process token is elevated (on Windows before Vista, when it runs as an administrator).</summary>
    public static bool IsProcessElevated()
    {
        if (!IsWindows)
            return geteuid() == 0;
        if (Environment.OSVersion.Version.Major < 6)
            return IsRunningAsAdmin();
        using var identity = WindowsIdentity.GetCurrent();
        return GetTokenInt(identity.Token, TokenElevationClass) != 0;
    }

    /// <summary>
    /// True when the user belongs to the administrators, even if this process runs with the
    /// limited token that UAC gives them (so an elevation prompt would succeed).
    /// </summary>
    public static bool IsUserInAdminGroup()
    {
        if (!IsWindows)
            return geteuid() == 0 || UnixGroupNames().Any(g => UnixAdminGroups.Contains(g));
        using var identity = WindowsIdentity.GetCurrent();
        if (Environment.OSVersion.Version.Major >= 6 && GetTokenInt(identity.Token, TokenElevationTypeClass) == TokenElevationTypeLimited)
        {
            var linked = GetTokenInt(identity.Token, TokenLinkedTokenClass);
            using var full = new WindowsIdentity(new IntPtr(linked));
            CloseHandle(new IntPtr(linked));
            return new WindowsPrincipal(full).IsInRole(WindowsBuiltInRole.Administrator);
        }
        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }

    private static int GetTokenInt(IntPtr token, int informationClass)
    {
        var size = IntPtr.Size;
        var buffer = Marshal.AllocHGlobal(size);
        try
        {
            if (!GetTokenInformation(token, informationClass, buffer, size, out _))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            return informationClass == TokenLinkedTokenClass ? Marshal.ReadIntPtr(buffer).ToInt32() : Marshal.ReadInt32(buffer);
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    private static string[] UnixGroupNames()
    {
        var count = getgroups(0, null);
        var ids = new uint[System.Math.Max(count, 0)];
        count = getgroups(ids.Length, ids);
        return ids.Take(System.Math.Max(count, 0)).Concat(new[] { getegid() })
            .Select(id => getgrgid(id))
            .Where(p => p != IntPtr.Zero)
            .Select(p => Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(p)))
            .ToArray();
    }

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool GetTokenInformation(IntPtr token, int informationClass, IntPtr information, int length, out int returnLength);

    [DllImport("kernel32.dll")]
    private static extern bool CloseHandle(IntPtr handle);

    [DllImport("libc")]
    private static extern uint geteuid();

    [DllImport("libc")]
    private static extern uint getegid();

    [DllImport("libc")]
    private static extern int getgroups(int size, uint[]? list);

    [DllImport("libc")]
    private static extern IntPtr getgrgid(uint gid);
}
