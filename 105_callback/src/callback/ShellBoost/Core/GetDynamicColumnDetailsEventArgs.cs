/*
 * Event data describing one dynamically added column for a property key. It is prefilled with a
 * display name and width that a handler may override.
 */
using System;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    public sealed class GetDynamicColumnDetailsEventArgs : EventArgs
    {
        internal GetDynamicColumnDetailsEventArgs(ShellFolder folder, PropertyKey key)
        {
            Folder = folder;
            PropertyKey = key;
            // The default name is the key's own string form, so an unhandled column still gets a
            // label.
            Name = key.ToValueString();
            DefaultWidth = 20; // CharWidthConst+2 according to http://msdn.microsoft.com/en-us/library/windows/desktop/bb773381(v=vs.85).aspx
        }

        public ShellFolder Folder { get; }

        public PropertyKey PropertyKey { get; }

        public PROPDESC_VIEW_FLAGS Flags { get; set; }

        public string Name { get; set; }

        public int DefaultWidth { get; set; }

        public int HResult { get; set; }
    }
}
