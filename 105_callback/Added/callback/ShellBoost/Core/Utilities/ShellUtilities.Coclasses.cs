using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    public static partial class ShellUtilities
    {
        /// <summary>The shell's New menu object (CLSID_NewMenu).</summary>
        [ComImport, Guid("D969A300-E7FF-11d0-A93B-00A0C90F2719")]
        internal class NewMenu
        {
        }

        /// <summary>The shell's item object (CLSID_ShellItem).</summary>
        [ComImport, Guid("9ac9fbe1-e0a2-4ad6-b4ee-e212013ea917")]
        internal class ShellItem
        {
        }

        /// <summary>The shell's open windows collection (CLSID_ShellWindows).</summary>
        [ComImport, Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")]
        internal class ShellWindows
        {
        }

        /// <summary>The shell's folder shortcut object (CLSID_FolderShortcut).</summary>
        [ComImport, Guid("0AFACED1-E828-11D1-9187-B532F1E9575D")]
        internal class FolderShortcut
        {
        }
    }
}
