using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Autodesk.Common.IO;

/// <summary>
/// Folder junctions: a folder that stands for another folder. On Windows an NTFS mount-point
/// reparse point; elsewhere a symbolic link.
/// </summary>
public static class JunctionPoint
{
    private const uint FsctlSetReparsePoint = 0x000900A4;
    private const uint FsctlDeleteReparsePoint = 0x000900AC;
    private const uint IoReparseTagMountPoint = 0xA0000003;
    private const uint GenericWrite = 0x40000000;
    private const uint OpenExisting = 3;
    private const uint FileFlagBackupSemantics = 0x02000000;
    private const uint FileFlagOpenReparsePoint = 0x00200000;

    private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>Makes <paramref name="junctionPoint"/> a junction to <paramref name="targetDir"/>; the junction's folder must not exist or be empty.</summary>
    /// <exception cref="IOException">The target doesn't exist, the junction's folder isn't empty, or the system refuses.</exception>
    public static void Create(string junctionPoint, string targetDir)
    {
        targetDir = System.IO.Path.GetFullPath(targetDir);
        if (!System.IO.Directory.Exists(targetDir))
            throw new IOException($"The junction's target '{targetDir}' doesn't exist.");
        if (System.IO.Directory.Exists(junctionPoint) && System.IO.Directory.GetFileSystemEntries(junctionPoint).Length > 0)
            throw new IOException($"The junction's folder '{junctionPoint}' isn't empty.");
        if (!IsWindows)
        {
            if (System.IO.Directory.Exists(junctionPoint))
                System.IO.Directory.Delete(junctionPoint);
            if (symlink(targetDir, junctionPoint) != 0)
                throw new IOException($"Can't link '{junctionPoint}' to '{targetDir}' (error {Marshal.GetLastWin32Error()}).");
            return;
        }
        System.IO.Directory.CreateDirectory(junctionPoint);
        var substitute = Encoding.Unicode.GetBytes(@"\??\" + targetDir);
        var print = Encoding.Unicode.GetBytes(targetDir);
        // REPARSE_DATA_BUFFER for a mount point: tag, data length, reserved, then the two names.
        var data = new byte[8 + substitute.Length + 2 + print.Length + 2];
        BitConverter.GetBytes((ushort)0).CopyTo(data, 0);
        BitConverter.GetBytes((ushort)substitute.Length).CopyTo(data, 2);
        BitConverter.GetBytes((ushort)(substitute.Length + 2)).CopyTo(data, 4);
        BitConverter.GetBytes((ushort)print.Length).CopyTo(data, 6);
        substitute.CopyTo(data, 8);
        print.CopyTo(data, 8 + substitute.Length + 2);
        var buffer = new byte[8 + data.Length];
        BitConverter.GetBytes(IoReparseTagMountPoint).CopyTo(buffer, 0);
        BitConverter.GetBytes((ushort)data.Length).CopyTo(buffer, 4);
        data.CopyTo(buffer, 8);
        Control(junctionPoint, FsctlSetReparsePoint, buffer);
    }

    /// <summary>Removes the junction, leaving an empty folder in its place; the target is untouched. Nothing happens when there is no junction.</summary>
    public static void Delete(string junctionPoint)
    {
        if (!IsWindows)
        {
            if (!new FileInfo(junctionPoint).Attributes.HasFlag(FileAttributes.ReparsePoint) || unlink(junctionPoint) != 0)
                return;
            System.IO.Directory.CreateDirectory(junctionPoint);
            return;
        }
        if (!System.IO.Directory.Exists(junctionPoint) || !new DirectoryInfo(junctionPoint).Attributes.HasFlag(FileAttributes.ReparsePoint))
            return;
        var buffer = new byte[8];
        BitConverter.GetBytes(IoReparseTagMountPoint).CopyTo(buffer, 0);
        Control(junctionPoint, FsctlDeleteReparsePoint, buffer);
    }

    private static void Control(string folder, uint code, byte[] buffer)
    {
        using var handle = CreateFile(folder, GenericWrite, 0, IntPtr.Zero, OpenExisting, FileFlagBackupSemantics | FileFlagOpenReparsePoint, IntPtr.Zero);
        if (handle.IsInvalid)
            throw new IOException($"Can't open '{folder}'.", new Win32Exception(Marshal.GetLastWin32Error()));
        if (!DeviceIoControl(handle, code, buffer, buffer.Length, IntPtr.Zero, 0, out _, IntPtr.Zero))
            throw new IOException($"Can't change the junction '{folder}'.", new Win32Exception(Marshal.GetLastWin32Error()));
    }

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr security, uint disposition, uint flags, IntPtr template);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool DeviceIoControl(SafeFileHandle device, uint code, byte[] inBuffer, int inSize, IntPtr outBuffer, int outSize, out int returned, IntPtr overlapped);

    [DllImport("libc", SetLastError = true)]
    private static extern int symlink(string target, string linkPath);

    [DllImport("libc", SetLastError = true)]
    private static extern int unlink(string path);
}
