using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Enumeration options.
    /// </summary>
    public class ShellItemEnumerationOptions
    {
        /// <summary>
        /// Defines what are folders and items returned by a shell folder enumerator.
        /// </summary>
        public virtual SHCONTF Types { get; set; }

        /// <summary>
        /// The window handle. This handler its used to proper configure UI for actions such as error messages.
        /// </summary>
        public virtual IntPtr Hwnd { get; set; } 

        /// <summary>
        /// Flags of <see cref="Types"/> that callers test for.
        /// </summary>
        public static class Options
        {
            /// <summary>
            /// Set when non-folder items are requested.
            /// </summary>
            public const SHCONTF NonFolders = SHCONTF.SHCONTF_NONFOLDERS;
        }
    }
}
