using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>Represents a file system mount point.</summary>
    /// <seealso cref="FileSystemSymbolicLink"/>
    public sealed class FileSystemMountPoint {
        internal FileSystemMountPoint(string substituteName, string printName) {
            this.SubstituteName = substituteName;
            this.PrintName = printName;
        }

        /// <summary>Gets the substitute name.</summary>
        public string SubstituteName { get; }

        /// <summary>Gets the print name.</summary>
        public string PrintName { get; }

        /// <summary>Returns a string that represents the current mount point.</summary>
        public override string ToString() {
            // Only a print name that is set and differs is appended in quotes, so "a" and "b" give
            // a "b", and equal names appear once.
            var s = SubstituteName;
            if (PrintName != null && PrintName != SubstituteName) {
                s += " \"" + PrintName + "\"";
            }
            // With no substitute name and no distinct print name, this returns null.
            return s;
        }
    }
}
