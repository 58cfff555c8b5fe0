using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>Represents a file system symbolic link.</summary>
    /// <seealso cref="FileSystemMountPoint"/>
    public sealed class FileSystemSymbolicLink {
        internal FileSystemSymbolicLink(string substituteName, string printName, SYMLINK_FLAGS flags) {
            this.SubstituteName = substituteName;
            this.PrintName = printName;
            this.Flags = flags;
        }

        /// <summary>Gets the substitute name.</summary>
        public string SubstituteName { get; }

        /// <summary>Gets the print name.</summary>
        public string PrintName { get; }

        /// <summary>Gets any flags.</summary>
        /// <value>A <see cref="SYMLINK_FLAGS"/> value.</value>
        public SYMLINK_FLAGS Flags { get; }

        /// <summary>Returns a string that represents the current symbolic link.</summary>
        public override string ToString() {
            // Same format as the mount point: the substitute name, then the print name in quotes
            // only when it is set and differs. Flags never appear in the text.
            var s = SubstituteName;
            if (PrintName != null && PrintName != SubstituteName) {
                s += " \"" + PrintName + "\"";
            }
            // Null when the substitute name is null and no distinct print name exists.
            return s;
        }
    }
}
