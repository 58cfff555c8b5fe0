using System;
using Autodesk.Common.IO;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// The namespace extension DLLs of one drive.
    /// </summary>
    public class ShellNamespaceExtensionInfo
    {
        public Guid Id { get; set; }
        public string DriveName { get; set; }
        public FilePath DriveIconPath { get; set; }
        public FilePath X64ExtensionLocation { get; set; }
        public FilePath X86ExtensionLocation { get; set; }
    }
}
