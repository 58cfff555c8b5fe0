/*
 * Copies the attributes and four UTC timestamps out of a FILE_BASIC_INFO structure once, then
 * exposes them read-only alongside local-time forms.
 */
using System;
using System.IO;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Represents information about the attribute and times of the <see cref="FileSystemInfo"/> instance.
    /// </summary>
    public sealed class FileSystemBasicInfo
    {
        /// <summary>
        /// Values are copied here, so later changes to the passed struct do not show through.
        /// </summary>
        internal FileSystemBasicInfo(ref FileSystemEntry.FILE_BASIC_INFO info)
        {
            Attributes = info.FileAttributes;
            CreationTimeUtc = info.CreationTimeUtc;
            LastAccessTimeUtc = info.LastAccessTimeUtc;
            LastWriteTimeUtc = info.LastWriteTimeUtc;
            ChangeTimeUtc = info.ChangeTimeUtc;
        }

        public FileAttributes Attributes { get; }

        public DateTime CreationTimeUtc { get; }

        /// <summary>
        /// Converted on every read, so it follows the machine's current time zone.
        /// </summary>
        public DateTime CreationTime => CreationTimeUtc.ToLocalTime();

        public DateTime LastAccessTimeUtc { get; }

        public DateTime LastAccessTime => LastAccessTimeUtc.ToLocalTime();

        public DateTime LastWriteTimeUtc { get; }

        public DateTime LastWriteTime => LastWriteTimeUtc.ToLocalTime();

        public DateTime ChangeTimeUtc { get; }

        public DateTime ChangeTime => ChangeTimeUtc.ToLocalTime();
    }
}
