/*
 * Carries one shell operation on an item between the caller and a handler, in both directions.
 * Internal setters fill in the item, operation, flags, names, owner window and parent list. The
 * handler answers through HResult and NewIdList. Property values are collected in an internal
 * dictionary and are exposed only as a read-only view.
 */
using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Gives information about a shell operation, like copying, moving or deleting an item.
    /// </summary>
    /// <seealso cref="ShellOperationEventHandler"/>
    public sealed class ShellOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Filled by internal code; handlers see it only through PropertyValues, which returns this
        /// same dictionary as read-only.
        /// </summary>
        internal readonly Dictionary<PropertyKey, object> _propertyValues = new Dictionary<PropertyKey, object>();

        internal ShellOperationEventArgs()
        {
            // Starts as E_NOTIMPL, so a handler that never sets HResult reports the operation as
            // not implemented.
            HResult = HResults.E_NOTIMPL;
        }

        public ShellItem Item { get; internal set; }

        /// <summary>
        /// Gets the operation associated with the event.
        /// </summary>
        public ShellOperation Operation { get; internal set; }
        public TRANSFER_SOURCE_FLAGS Flags { get; internal set; }
        public SHGDNF DesignName { get; internal set; }
        public string NewName { get; internal set; }
        public IntPtr HwndOwner { get; internal set; }
        public ShellItemIdList ParentIdList { get; internal set; }

        public IReadOnlyDictionary<PropertyKey, object> PropertyValues { get { return _propertyValues; } }

        /// <summary>
        /// Derived from NewIdList: the last id in that list, or null when the list is null.
        /// </summary>
        public ShellItemId NewId
        {
            get
            {
                var idl = NewIdList;
                if (idl == null)
                    return null;

                return idl.Last;
            }

            set
            {
                // Only a rename may assign a new id, and any other operation throws. The value is
                // wrapped in a one-element list, so reading NewId back returns the same id.
                if (Operation != ShellOperation.SetNameOf)
                    throw new InvalidOperationException();

                if (value == null)
                {
                    NewIdList = null;
                }
                else
                {
                    NewIdList = new ShellItemIdList(new[] { value });
                }
            }
        }

        /// <summary>
        /// Unlike most properties here, this one has a public setter, so a handler can return a
        /// whole id list rather than a single id.
        /// </summary>
        public ShellItemIdList NewIdList { get; set; }

        /// <summary>
        /// Gets or set the result of the operation.
        /// </summary>
        public int HResult { get; set; }
    }
}
