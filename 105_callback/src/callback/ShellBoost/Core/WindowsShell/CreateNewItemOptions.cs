using System.Collections.Generic;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Inputs for creating a new item in TargetPath; the existing name lists allow a new name to be
    /// chosen that does not clash with items already there.
    /// </summary>
    public class CreateNewItemOptions
    {
        /// <summary>
        /// Path for the new created item
        /// </summary>
        public virtual string TargetPath { get; set; }
        /// <summary>
        /// Gets or sets a reference to the enumeration of file names existing in the <see cref="P:TargetPath"/> folder.
        /// </summary>
        public virtual IEnumerable<string> ExistingFileNames { get; set; }
        /// <summary>
        /// Gets or sets a reference to the enumeration of folder names existing in the <see cref="P:TargetPath"/> folder.
        /// </summary>
        public virtual IEnumerable<string> ExistingFolderNames { get; set; }
    }
}
