/*
 * Represents a Send To entry as a fixed item with no menu: Id and Index stay 0 and its child list
 * is made read-only. The setters for Text, Type, State, Help, Tag, NativeTag and
 * InsertBeforeByPosition throw NotSupportedException, while Verb and InsertBeforeItem can still be
 * set.
 */
using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    public sealed class ShellMenuSendToItem : ShellMenuItem
    {
        public ShellMenuSendToItem()
            : base(null)
        {
            base.Items.IsReadOnly = true;
        }

        public override string Help
        {
            get { return base.Help; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// InsertBeforeById writes through this property, so setting InsertBeforeById throws as
        /// well.
        /// </summary>
        public override bool InsertBeforeByPosition
        {
            get { return base.InsertBeforeByPosition; }
            set { throw new NotSupportedException(); }
        }

        public override IntPtr NativeTag
        {
            get { return base.NativeTag; }
            set { throw new NotSupportedException(); }
        }

        public override MFS State
        {
            get { return base.State; }
            set { throw new NotSupportedException(); }
        }

        public override object Tag
        {
            get { return base.Tag; }
            set { throw new NotSupportedException(); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { throw new NotSupportedException(); }
        }

        public override MFT Type
        {
            get { return base.Type; }
            set { throw new NotSupportedException(); }
        }

        public override string ToString()
        {
            return "SendTo";
        }
    }
}
