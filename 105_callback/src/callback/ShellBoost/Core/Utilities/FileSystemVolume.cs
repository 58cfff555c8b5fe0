using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using callback.ShellBoost.Core.WindowsShell;

// See https://docs.microsoft.com/en-us/windows/desktop/fileio/displaying-volume-paths

namespace callback.ShellBoost.Core.Utilities {

    /// <summary>Represents a file system volume.</summary>
    public sealed class FileSystemVolume {
        /// <summary>
        /// Volume GUID paths begin with this prefix; it is removed before asking QueryDosDevice for
        /// the device behind a volume.
        /// </summary>
        internal const string _prefix = "\\\\?\\";

        /// <summary>
        /// Path names, device name and free space are read only on first access, so enumerating
        /// volumes does not pay for them up front.
        /// </summary>
        private readonly Lazy<string[]> _pathNames;
        private readonly Lazy<string> _deviceName;
        private readonly Lazy<Tuple<ulong, ulong, ulong>> _freeSpace;

        private const int ERROR_NO_MORE_FILES = 18;
        private const int MAX_PATH = 260;

        /// <summary>Finds the first volume in an enumerated sequence.</summary>
        /// <param name="lpszVolumeName">A pointer to the buffer that receives the volume GUID.</param>
        /// <param name="cchBufferLength">The length of the buffer to receive the volume GUID.</param>
        /// <returns>If the function succeeds, the return value is a search handle used in later calls to <see cref="FindNextVolume"/>.</returns>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstVolume (StringBuilder lpszVolumeName, int cchBufferLength);

        /// <summary>Finds the next volume in an enumerated sequence.</summary>
        /// <param name="hFindVolume">The search handle returned by a previous <see cref="FindFirstVolume"/> call.</param>
        /// <param name="lpszVolumeName">A pointer to the buffer that receives the volume GUID.</param>
        /// <param name="cchBufferLength">The length of the buffer to receive the volume GUID.</param>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FindNextVolume (IntPtr hFindVolume, StringBuilder lpszVolumeName, int cchBufferLength);

        /// <summary>Closes the specified volume search handle.</summary>
        /// <param name="hFindVolume">The volume search handle to be closed.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FindVolumeClose (IntPtr hFindVolume);

        /// <summary>Retrieves a list of drive letters and mounted folder paths for the specified volume.</summary>
        /// <param name="lpszVolumeName">The volume GUID path for the volume.</param>
        /// <param name="lpszVolumePathNames">
        /// A pointer to a buffer that receives the list of paths. 
        /// The buffer contains the list in multistring format.</param>
        /// <param name="cchBufferLength">The length of the buffer that receives the list.</param>
        /// <param name="lpcchReturnLength">
        /// The returned length of the buffer that receives the list. 
        /// If the buffer is not large enough to hold the complete list, 
        /// the return length is the size of buffer required to hold the complete list.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumePathNamesForVolumeName (string lpszVolumeName,
            string lpszVolumePathNames, int cchBufferLength, out int lpcchReturnLength);

        /// <summary>Retrieves information about the file system and volume associated with the specified root directory.</summary>
        /// <param name="lpRootPathName">
        /// The root directory of the file system volume. 
        /// If a null value is specified, the root of the current directory is used.</param>
        /// <param name="lpVolumeNameBuffer">The buffer that receives the name of a specified volume.</param>
        /// <param name="nVolumeNameSize">The length of a volume name buffer.</param>
        /// <param name="lpVolumeSerialNumber">The volume serial number.</param>
        /// <param name="lpMaximumComponentLength">
        /// The maximum length, in TCHARs, of a file name component that 
        /// a specified file system supports. 
        /// A file name component is the portion of a file name between backslashes.</param>
        /// <param name="lpFileSystemFlags">
        /// A pointer to a variable that receives flags 
        /// associated with the specified file system.</param>
        /// <param name="lpFileSystemNameBuffer">
        /// A pointer to a buffer that receives the name of the file system, 
        /// for example, the FAT file system or the NTFS file system.</param>
        /// <param name="nFileSystemNameSize">The length of the file system name buffer.</param>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation (string lpRootPathName,
               StringBuilder lpVolumeNameBuffer, int nVolumeNameSize, out int lpVolumeSerialNumber,
               out int lpMaximumComponentLength, out FileSystemVolumeFlags lpFileSystemFlags,
               StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

        /// <summary>Retrieves information about the amount of space available on a disk volume: the total amount of space, 
        /// the total amount of free space, and the total amount of free space available to the user 
        /// that is associated with the calling thread.</summary>
        /// <param name="lpDirectoryName">
        /// A directory on the disk of interest. A UNC name or a complete disk specifier (for 
        /// example "\" or "C:\") sets the scope to the entire disk. 
        /// If this parameter is NULL, the function uses the disk containing 
        /// the current directory.</param>
        /// <param name="lpFreeBytesAvailableToCaller">
        /// A pointer to a variable that receives the total number of free bytes 
        /// on the disk that are available to the user associated with the calling thread.</param>
        /// <param name="lpTotalNumberOfBytes">
        /// A pointer to a variable that receives the total number 
        /// of bytes on a disk that are available to the user who is associated with the calling thread. </param>
        /// <param name="lpTotalNumberOfFreeBytes">
        /// A pointer to a variable that receives the total number of 
        /// free bytes on a disk.</param>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetDiskFreeSpaceEx (string lpDirectoryName,
               out ulong lpFreeBytesAvailableToCaller, 
               out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        /// <summary>The GetDriveType function determines whether a disk drive is a removable, 
        /// fixed, CD-ROM, RAM disk, or network drive.</summary>
        /// <param name="drive">
        /// The root directory for the drive. A trailing backslash is required. 
        /// If this parameter is NULL, the function uses the root of the current directory.</param>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern DriveType GetDriveType (string drive);

        /// <summary>The QueryDosDevice function retrieves information about MS-DOS 
        /// device names. The function can obtain the current mapping for 
        /// a particular MS-DOS device name. The function can also obtain 
        /// a list of all existing MS-DOS device names.</summary>
        /// <param name="lpDeviceName">An MS-DOS device name string specifying the target 
        /// of the query. The device name cannot have a trailing backslash,
        /// for example, use "C:", not "C:\".</param>
        /// <param name="lpTargetPath">A pointer to a buffer that will receive the result of the query. 
        /// The function fills the buffer with one or more null-terminated strings,
        /// followed by a final null-terminating character.</param>
        /// <param name="ucchMax">The maximum number of TCHARs that can be stored into the 
        /// buffer pointed to by lpTargetPath.</param>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int QueryDosDevice (string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);

        /// <summary>
        /// Reads name, serial, flags and file system at once; the remaining data waits for first
        /// use. When throwOnError is false and the read fails, those properties keep their defaults
        /// (null strings, zero numbers).
        /// </summary>
        private FileSystemVolume (string volumeGuid, bool throwOnError) {
            // Thread-safe lazies: the first successful value is cached, and an exception thrown by
            // the factory is cached and rethrown on every later access.
            _pathNames = new Lazy<string[]>(GetPathNames, true);
            _deviceName = new Lazy<string>(GetDeviceName, true);
            // The flag is captured here so a later free-space read follows the same error policy
            // as construction.
            _freeSpace = new Lazy<Tuple<ulong, ulong, ulong>>(() => GetFreeSpace(throwOnError), true);

            this.Guid = volumeGuid;

            // One extra character beyond MAX_PATH for the terminating null; the capacity is the
            // size reported to the API.
            var volumeNameBuffer = new StringBuilder(MAX_PATH + 1);
            var fileSystemNameBuffer = new StringBuilder(MAX_PATH + 1);
            if (!GetVolumeInformation(
                this.Guid,
                volumeNameBuffer,
                volumeNameBuffer.Capacity,
                out var volumeSerialNumber,
                out var maximumComponentLength,
                out var volumeFlags,
                fileSystemNameBuffer,
                fileSystemNameBuffer.Capacity
            )) {
                // When not throwing, the failure is ignored and the volume is still returned with
                // empty information.
                if (throwOnError) throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            else {
                this.Name = volumeNameBuffer.ToString();
                this.SerialNumber = volumeSerialNumber;
                this.MaximumComponentLength = maximumComponentLength;
                this.Flags = volumeFlags;
                this.FileSystemName = fileSystemNameBuffer.ToString();
            }
        }

        /// <summary>Gets the volume GUID path of the volume.</summary>
        /// <remarks>
        /// The volume GUID path uniquely identifies the volume. 
        /// It has the following form: \\?\Volume{GUID}\, 
        /// where GUID is a GUID that identifies the volume.
        /// </remarks>
        /// <value>A <see cref="string"/>.</value>
        public string Guid { get; }

        /// <summary>Gets the volume's name.</summary>
        /// <value>A <see cref="string"/>.</value>
        public string Name { get; }

        /// <summary>Gets the name of the file system, for example NTFS.</summary>
        public string FileSystemName { get; }

        /// <summary>Gets the volume serial number.</summary>
        public int SerialNumber { get; }

        /// <summary>Gets the maximum length of a file name component.</summary>
        public int MaximumComponentLength { get; }

        /// <summary>Gets the file system option flags.</summary>
        public FileSystemVolumeFlags Flags { get; }

        /// <summary>Gets the MS-DOS device name of the volume, 
        /// for example \Device\HarddiskVolume2.</summary>
        public string DeviceName => _deviceName.Value;

        /// <summary>Gets all drive letters and mounted folder paths for the volume.</summary>
        public string[] PathNames => _pathNames.Value;

        /// <summary>Gets the free space available to the caller.</summary>
        /// <value>An unsigned integer representing the amount of free space in bytes.</value>
        public ulong FreeBytesAvailableToCaller => _freeSpace.Value.Item1;

        /// <summary>Gets the total size.</summary>
        /// <value>An unsigned integer representing the total amount of bytes available in bytes.</value> 
        public ulong TotalNumberOfBytes => _freeSpace.Value.Item2;

        /// <summary>Gets the total free space.</summary>
        /// <value>An unsigned integer representing the total amount of free space in bytes.</value>
        public ulong TotalNumberOfFreeBytes => _freeSpace.Value.Item3;

        /// <summary>Gets the drive type.</summary>
        /// <value>A <see cref="DriveType"/> value.</value>
        public DriveType DriveType => GetDriveType(Guid);

        /// <summary>Enumerates all non-empty path names of the volume.</summary>
        public IEnumerable<string> LogicalDrives => PathNames.Where(s => s.Length > 0);

        /// <summary>Returns a string that represents the current volume.</summary>
        public override string ToString() => Guid;

        /// <summary>
        /// When the call fails and throwOnError is false, the out values are zero, so all three
        /// sizes read as 0.
        /// </summary>
        private Tuple<ulong, ulong, ulong> GetFreeSpace(bool throwOnError) {
            if (!GetDiskFreeSpaceEx(Guid, out var bytesAvailable, out var totalBytes, out var bytesFree)) {
                if (throwOnError) throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return new Tuple<ulong, ulong, ulong>(bytesAvailable, totalBytes, bytesFree);
        }

        private string GetDeviceName() {
            // A Guid without the prefix yields a null device name without any native call.
            if (!Guid.StartsWith(_prefix)) return null;
            var deviceName = Guid.Substring(_prefix.Length);
            // QueryDosDevice rejects a trailing backslash, so "\\?\Volume{x}\" becomes
            // "Volume{x}".
            if (deviceName.EndsWith("\\")) {
                deviceName = deviceName.Substring(0, deviceName.Length - 1);
            }

            var targetPath = new StringBuilder(MAX_PATH + 1);
            // Unlike the other lazy reads, this always throws on failure, whatever throwOnError
            // was.
            if (QueryDosDevice(deviceName, targetPath, targetPath.Capacity) == 0) throw new Win32Exception(Marshal.GetLastWin32Error());
            return targetPath.ToString();
        }

        private string[] GetPathNames() {
            // The first call passes no buffer only to learn the required length in characters; its
            // failure is expected and ignored.
            GetVolumePathNamesForVolumeName(Guid, null, 0, out var bufferSize);
            // A volume with no drive letter or mount folder yields an empty array.
            if (bufferSize == 0) return Array.Empty<string>();

            // The length includes the terminators of the multistring, so the split leaves empty
            // entries at the end; LogicalDrives filters them.
            var names = new string('\0', bufferSize);
            // The string is handed straight to the native call as the output buffer, and the
            // result is read back out of it.
            if (!GetVolumePathNamesForVolumeName(Guid, names, names.Length + 1, out var returnLength)) throw new Win32Exception(Marshal.GetLastWin32Error());
            return names.Split('\0');
        }

        /// <summary>Iterates through all volumes.</summary>
        /// <param name="throwOnError">Whether to throw when the information of a volume cannot be read.</param>
        public static IEnumerable<FileSystemVolume> EnumerateAll(bool throwOnError = true) {
            // The size passed to FindFirstVolume and FindNextVolume must match this builder's
            // capacity.
            var sb = new StringBuilder(256);
            var handle = FindFirstVolume(sb, 256);
            // Thrown when enumeration starts, not at the call, since this is an iterator.
            if (handle == FileSystemEntry.INVALID_HANDLE_VALUE) throw new Win32Exception(Marshal.GetLastWin32Error());

            try {
                while (true) {
                    // Each volume is yielded before the next is found, so a caller that stops
                    // early never triggers another native call.
                    yield return new FileSystemVolume(sb.ToString(), throwOnError);

                    if (!FindNextVolume(handle, sb, 256)) {
                        var gle = Marshal.GetLastWin32Error();
                        // The normal end of the list; any other error ends the enumeration with an
                        // exception.
                        if (gle == ERROR_NO_MORE_FILES) break;
                        throw new Win32Exception(gle);
                    }
                }
            }
            finally {
                // Runs when the caller disposes the enumerator, including after breaking out of a
                // foreach, so the handle is not leaked.
                FindVolumeClose(handle);
            }
        }
    }
}
