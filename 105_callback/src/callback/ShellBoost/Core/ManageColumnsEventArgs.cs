using System;
using System.Collections.Generic;
using System.Linq;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides data for the <see cref="ShellNamespace.ManageColumns"/> event.
    /// </summary>
    public sealed class ManageColumnsEventArgs : EventArgs
    {
        /// <summary>
        /// The caller's list is kept rather than copied, so edits made here through
        /// SetVisibleColumn and RemoveVisibleColumn change that same list.
        /// </summary>
        private readonly List<ShellColumn> _columns;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageColumnsEventArgs"/> class.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="folder">The view's current folder.</param>
        /// <param name="columns">The collection of columns to be managed.</param>
        internal ManageColumnsEventArgs(ManageColumnsEventType type, ShellFolder folder, List<ShellColumn> columns)
        {
            Type = type;
            Folder = folder;
            _columns = columns;
        }

        /// <summary>
        /// True if any column was added, removed or edited (for example a new width or name).
        /// </summary>
        internal bool HasChanged
        {
            get { return _columns.Any(c => c.IsDeleted || c.HasChanged || c.IsNew); }
        }

        /// <summary>
        /// Only additions and removals count here. A column whose width or name changed sets
        /// HasChanged but not Reset.
        /// </summary>
        internal bool Reset
        {
            get { return _columns.Any(c => c.IsDeleted || c.IsNew); }
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        public ManageColumnsEventType Type
        {
            get;
        }

        /// <summary>
        /// Gets the view's current folder.
        /// </summary>
        public ShellFolder Folder
        {
            get;
        }

        /// <summary>
        /// Gets the collection of columns to be managed.
        /// </summary>
        public IReadOnlyList<ShellColumn> Columns
        {
            // This returns the live list, so it reflects adds and removes made during the event.
            get { return _columns; }
        }

        /// <summary>
        /// Can be used by a client to stop processing and have the operation fail with the
        /// specified HRESULT.
        /// </summary>
        public int HResult { get; set; }

        /// <summary>
        /// Gets the specified column.
        /// </summary>
        /// <param name="key">The key that identifies the column.</param>
        /// <returns>If successful, the column object; otherwise, null.</returns>
        public ShellColumn GetColumn(PropertyKey key)
        {
            // Returns the first column with this key. If none matches, the result is null.
            return _columns.FirstOrDefault(c => c.PropertyKey == key);
        }

        /// <summary>
        /// Sets the specified visible column.
        /// </summary>
        /// <param name="column">The column object.</param>
        public void SetVisibleColumn(ShellColumn column)
        {
            if (column == null)
                throw new ArgumentNullException("column");

            // Columns match by PropertyKey only. A different instance with the same key updates
            // the existing entry.
            var existing = GetColumn(column.PropertyKey);

            if (existing != null)
            {
                // The existing instance stays in the list and takes the incoming values. The
                // passed object is not added; only its flags are cleared.
                existing.IsDeleted = false;
                existing.DefaultWidth = column.DefaultWidth;
                existing.IdealWidth = column.IdealWidth;
                existing.State = column.State;
                existing.Width = column.Width;
                existing.Name = column.Name;

                column.IsDeleted = false;
                column.IsNew = false;
            }
            else
            {
                // A column not yet known is appended and marked new, so Reset becomes true.
                column.IsNew = true;
                column.IsDeleted = false;
                column.HasChanged = false;

                _columns.Add(column);
            }
        }

        /// <summary>
        /// Removes the specified visible column.
        /// </summary>
        /// <param name="key">The key of the column to remove.</param>
        /// <returns>True if the column was removed; otherwise, false.</returns>
        public bool RemoveVisibleColumn(PropertyKey key)
        {
            var existing = GetColumn(key);
            if (existing == null)
                return false;

            // A column added during this event was never shown, so dropping it is not recorded as
            // a deletion.
            if (existing.IsNew)
            {
                existing.IsDeleted = false;
            }
            else
            {
                existing.IsDeleted = true;
            }

            existing.HasChanged = false;
            existing.IsNew = false;

            // A shown column stays in the list flagged as deleted so HasChanged and Reset see it.
            return existing.IsDeleted || _columns.Remove(existing);
        }
    }
}
