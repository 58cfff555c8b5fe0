/*
 * Represents a menu separator built without a menu, with a read-only child list; its getters
 * always report MFT_SEPARATOR, MFS_GRAYED and a null text and verb.
 */
using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    public sealed class ShellMenuSeparatorItem : ShellMenuItem
    {
        public ShellMenuSeparatorItem()
            : base(null)
        {
            base.Items.IsReadOnly = true;
        }

        /// <summary>
        /// Only the getter is overridden, so a set still stores into the base property while reads
        /// keep returning MFS_GRAYED; Type, Text and Verb behave the same way.
        /// </summary>
        public override MFS State
        {
            get { return MFS.MFS_GRAYED; }
        }

        public override MFT Type
        {
            get { return MFT.MFT_SEPARATOR; }
        }

        public override string Text
        {
            get { return null; }
        }

        public override string Verb
        {
            get { return null; }
        }

        public override string ToString()
        {
            return "-";
        }
    }
}
