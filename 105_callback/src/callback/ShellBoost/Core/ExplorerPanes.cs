/*
 * Holds GUIDs that identify Explorer and common file dialog panes as public static readonly
 * fields. It also maps a GUID back to the name of the field holding it. GetName finds the fields
 * by reflection, so adding another public static Guid field here makes it resolvable with no other
 * change.
 */
using System;
using System.Reflection;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// All members are static, and the only state is the set of GUID fields below.
    /// </summary>
    public static class ExplorerPanes
    {
        /// <summary>
        /// Returns the field name for a known GUID, so the value stored in NavPane gives "NavPane".
        /// Any other GUID comes back as its default Guid.ToString form, so the result is never
        /// null.
        /// </summary>
        public static string GetName(Guid guid)
        {
            // Only public static fields are scanned, in the order reflection lists them. If two
            // fields held the same GUID, whichever came first would win.
            foreach (var i in typeof(ExplorerPanes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // For a static field, GetValue ignores its instance argument, so passing the
                // FieldInfo itself is harmless. The boxed Guid is compared by value through
                // Equals.
                if (i.GetValue(i).Equals(guid))
                    return i.Name;
            }

            // Fallback for any unmatched GUID, so callers can display or log every pane id without
            // a null check.
            return guid.ToString();
        }

        /// <summary>
        /// Scope-based (Tree) navigation pane.
        /// </summary>
        public static readonly Guid NavPane = new Guid(
            0xcb316b22,
            0x25f7,
            0x42b8,
            0x8A,
            0x09,
            0x54,
            0x0d,
            0x23,
            0xa4,
            0x3c,
            0x2f);
        /// <summary>
        /// Common file dialog control pane.
        /// </summary>
        public static readonly Guid Commands = new Guid(
            0xd9745868,
            0xca5f,
            0x4a76,
            0x91,
            0xcd,
            0xf5,
            0xa1,
            0x29,
            0xfb,
            0xb0,
            0x76);
        /// <summary>
        /// Common file dialog control Organize Menu
        /// </summary>
        public static readonly Guid Commands_Organize = new Guid(
            0x72e81700,
            0xe3ec,
            0x4660,
            0xbf,
            0x24,
            0x3c,
            0x3b,
            0x7b,
            0x64,
            0x88,
            0x06);
        /// <summary>
        /// Common file dialog control View Menu
        /// </summary>
        public static readonly Guid Commands_View = new Guid(
            0x21f7c32d,
            0xeeaa,
            0x439b,
            0xbb,
            0x51,
            0x37,
            0xb9,
            0x6f,
            0xd6,
            0xa9,
            0x43);
        /// <summary>
        /// Explorer details pane type.
        /// </summary>
        public static readonly Guid DetailsPane = new Guid(
            0x43abf98b,
            0x89b8,
            0x472d,
            0xb9,
            0xce,
            0xe6,
            0x9b,
            0x82,
            0x29,
            0xf0,
            0x19);
        /// <summary>
        /// Explorer preview pane type.
        /// </summary>
        public static readonly Guid PreviewPane = new Guid(
            0x893c63d1,
            0x45c8,
            0x4d17,
            0xbe,
            0x19,
            0x22,
            0x3b,
            0xe7,
            0x1b,
            0xe3,
            0x65);
        /// <summary>
        /// Explorer query pane type.
        /// </summary>
        public static readonly Guid QueryPane = new Guid(
            0x65bcde4f,
            0x4f07,
            0x4f27,
            0x83,
            0xa7,
            0x1a,
            0xfc,
            0xa4,
            0xdf,
            0x7d,
            0xdd);
        /// <summary>
        /// Explorer advanced query pane type.
        /// </summary>
        public static readonly Guid AdvQueryPane = new Guid(
            0xb4e9db8b,
            0x34ba,
            0x4c39,
            0xb5,
            0xcc,
            0x16,
            0xa1,
            0xbd,
            0x2c,
            0x41,
            0x1c);
        /// <summary>
        /// explorer status bar
        /// </summary>
        public static readonly Guid StatusBar = new Guid(
            0x65fe56ce,
            0x5cfe,
            0x4bc4,
            0xad,
            0x8a,
            0x7a,
            0xe3,
            0xfe,
            0x7e,
            0x8f,
            0x7c);
        /// <summary>
        /// explorer ribbon
        /// </summary>
        public static readonly Guid Ribbon = new Guid(
            0xd27524a8,
            0xc9f2,
            0x4834,
            0xa1,
            0x06,
            0xdf,
            0x88,
            0x89,
            0xfd,
            0x4f,
            0x37);
    }
}
