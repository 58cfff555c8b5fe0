using System;
using System.Collections.Generic;
using System.IO;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides a list of shell menus and commands.
    /// </summary>
    public class ShellMenuItemList : IList<ShellMenuItem>, IIpcDictionaryConvertible
    {
            /// <summary>
            /// Contains the shell menus and commands.
            /// </summary>
        readonly List<ShellMenuItem> _list = new List<ShellMenuItem>();

        /// <summary>
        /// Creates a new shell menu and commands collection.
        /// </summary>
        internal ShellMenuItemList()
        {
        }

        /// <summary>
        /// Creates a new shell menu and commands collection.
        /// </summary>
        /// <param name="menu">
        /// The menu owning this collection.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="menu"/> is null.
        /// </exception>
        public ShellMenuItemList(ShellMenu menu)
        {
            if (menu == null)
                throw new ArgumentNullException("menu");

            // Only this constructor sets Menu. Lists made with the internal constructor have a
            // null Menu, so Add, Insert, Remove and Clear never touch an id map for them.
            Menu = menu;
        }

        /// <summary>
        /// Gets the number of commands and submenus in the collection.
        /// </summary>
        /// <seealso cref="IList{T}.Count"/>
        public int Count { get { return _list.Count; } }

        /// <summary>
        /// Gets the menu that this collection belongs to.
        /// </summary>
        /// <remarks>
        /// If the collection does not belong to any menu, the property is <see langword="null"/>.
        /// </remarks>
        public ShellMenu Menu { get; }

        /// <summary>
        /// Determines whether the collection is read-only.
        /// </summary>
        /// <value>
        /// true if the collection is read-only; otherwise, false.
        /// </value>
        /// <seealso cref="ICollection{T}.IsReadOnly"/>
        public bool IsReadOnly { get; internal set; }

        /// <summary>
        /// Gets an enumeration of all the commands and submenus, including nested ones.
        /// </summary>
        public IEnumerable<ShellMenuItem> AllItems
        {
            get
            {
                // Depth-first, pre-order: each item is yielded before its nested items, so a
                // parent always comes before its children.
                foreach (ShellMenuItem item in this)
                {
                    yield return item;

                    foreach (ShellMenuItem i in item.AllItems)
                        yield return i;
                }
            }
        }

        /// <summary>
        /// Gets or sets the command or submenu at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index of the element to get.
        /// </param>
        /// <remarks>
        /// Only immediate children of the menu are accessibles by index.
        /// </remarks>
        public ShellMenuItem this[int index]
        {
            get { return _list[index]; }
            set
            {
                CheckReadOnly();
                var old = _list[index];
                _list[index] = value;

                var menu = Menu;
                if (menu != null)
                {
                    if (old != null)
                        menu._byId.Remove(old.Id);

                    if (value != null && !value.IsSeparator && !(value is ShellMenuSendToItem))
                        menu._byId[value.Id] = value;
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from an IPC payload. Entries that IpcDictionary.FromValue cannot
        /// convert are skipped, and a null array leaves the list empty.
        /// </summary>
        internal void FillFromIpcDictionary(object[] items)
        {
            if (items != null)
            {
                foreach (var oo in items)
                {
                    var i = IpcDictionary.FromValue(oo);
                    if (i != null)
                    {
                        // A missing "Type" means MFT_STRING. The separator flag alone decides
                        // whether a separator or a regular item is created.
                        var type = i.GetValue<WindowsShell.MFT>("Type", WindowsShell.MFT.MFT_STRING);
                        ShellMenuItem item;
                        if (type.HasFlag(WindowsShell.MFT.MFT_SEPARATOR))
                        {
                            item = new ShellMenuSeparatorItem();
                        }
                        else
                        {
                            item = new ShellMenuItem(Menu);
                        }

                        item.Text = i.GetValue<string>("Text", null);

                        item.Verb = i.GetValue<string>("Verb", null);
                        // The obsolete "Command" key is read only when "Verb" is missing or
                        // whitespace.
                        if (string.IsNullOrWhiteSpace(item.Verb)) // Obsolete "Command" property name
                            item.Verb = i.GetValue<string>("Command", null);

                        item.State = i.GetValue("State", WindowsShell.MFS.MFS_ENABLED);
                        item.Type = type;
                        if (type.HasFlag(WindowsShell.MFT.MFT_SEPARATOR))
                        {
                            // Separators always get Id -1, and any "Id" value in the payload is
                            // ignored for them.
                            item.Id = -1;
                        }
                        else
                        {
                            item.Id = i.GetValue<int>("Id", 0);
                        }

                        item.MenuId = i.GetValue("MenuId", 0);

                        // Add must run before IsReadOnly is set below, or CheckReadOnly would
                        // throw. Each nested list is filled by its own call and becomes read-only
                        // on its own.
                        Add(item);

                        // Separators never get nested items, even if the payload has an "Items"
                        // entry.
                        if (!(item is ShellMenuSeparatorItem))
                        {
                            var newItems = i.GetValue<object[]>("Items", null);
                            item.Items.FillFromIpcDictionary(newItems);
                        }
                    }
                }
            }

            // Set even when items is null, so every later Add, Insert, Remove, RemoveAt or Clear
            // throws NotSupportedException.
            IsReadOnly = true; // Read-only from now on
        }

        /// <summary>
        /// Returns null for an empty list, so a parent writes no "Items" key. Default values are
        /// left out: a State or Type of 0 is omitted, and the reader then falls back to MFS_ENABLED
        /// and MFT_STRING.
        /// </summary>
        internal object ConvertForIpcDictionary()
        {
            if (_list.Count == 0)
                return null;

            var list = new List<object>();
            foreach (var item in _list)
            {
                var i = new IpcDictionary();
                // A SendTo item is sent as the "SendTo" flag only; none of its other properties
                // are written.
                if (item is ShellMenuSendToItem)
                {
                    i.SetValue("SendTo", true);
                    list.Add(i);
                }
                else
                {
                    // Id is always written for regular items, including separators, after
                    // NormalizeId.
                    i.SetValue("Id", ShellMenuItem.NormalizeId(item.Id));

                    if (!string.IsNullOrWhiteSpace(item.Text))
                        i.SetValue("Text", item.Text);

                    if (!string.IsNullOrWhiteSpace(item.Verb))
                        i.SetValue("Verb", item.Verb);

                    if (item.State != 0)
                        i.SetValue("State", item.State);

                    if (item.NativeTag != IntPtr.Zero)
                        i.SetValue("Tag", item.NativeTag);

                    if (!string.IsNullOrWhiteSpace(item.BitmapPath))
                        i.SetValue("BitmapPath", item.BitmapPath.Nullify());

                    if (item.Type != 0)
                        i.SetValue("Type", item.Type);

                    // NewMenuPlaceholderPath wins. TopNewMenuPlaceholderPath is sent only when the
                    // first is blank, so the two are never sent together.
                    if (!string.IsNullOrWhiteSpace(item.NewMenuPlaceholderPath))
                        i.SetValue("NewMenuPlaceholderPath", item.NewMenuPlaceholderPath);
                    else if (!string.IsNullOrWhiteSpace(item.TopNewMenuPlaceholderPath))
                        i.SetValue("TopNewMenuPlaceholderPath", item.TopNewMenuPlaceholderPath);

                    // ByPos is written only when true, and Before only when nonzero.
                    if (item.InsertBeforeByPosition)
                        i.SetValue("ByPos", item.InsertBeforeByPosition);
                    if (item.InsertBeforeItem != 0)
                        i.SetValue("Before", item.InsertBeforeItem);

                    // Nested items
                    var nested = item.Items as IIpcDictionaryConvertible;
                    if (nested != null)
                    {
                        // Goes through the interface so the nested list applies the same rules,
                        // including returning null when it is empty.
                        var nestedCool = nested.Convert();
                        if (nestedCool != null)
                            i.SetValue("Items", nestedCool);
                    }

                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Guards only the mutating members. Contains, IndexOf, CopyTo and enumeration still work
        /// on a read-only list.
        /// </summary>
        private void CheckReadOnly()
        {
            if (IsReadOnly)
                throw new NotSupportedException("Collection is read-only.");
        }

        /// <summary>
        /// Adds a range of items to the end of the collection.
        /// </summary>
        /// <param name="items">
        /// The objects to add to the collection.
        /// </param>
        /// <seealso cref="Add(ShellMenuItem)"/>
        public void AddRange(IEnumerable<ShellMenuItem> items)
        {
            // A null range is ignored rather than rejected, unlike a null item in Add.
            if (items == null)
                return;

            // Each item goes through Add, so an exception partway through leaves the earlier items
            // added.
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Adds an item to the end of the collection.
        /// </summary>
        /// <param name="item">
        /// The object to add to the collection.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        /// <seealso cref="ICollection{T}.Add(T)"/>
        public virtual void Add(ShellMenuItem item)
        {
            CheckReadOnly();

            if (item == null)
                throw new ArgumentNullException("item");

            // Separators and SendTo items stay out of the owning menu's id map. For a duplicate
            // Id, the map keeps the last item added, while the list keeps both.
            if (!item.IsSeparator && !(item is ShellMenuSendToItem))
            {
                var menu = Menu;
                if (menu != null)
                    menu._byId[item.Id] = item;
            }

            _list.Add(item);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        /// <seealso cref="ICollection{T}.Clear"/>
        public virtual void Clear()
        {
            // Empties the owning menu's whole id map, not only the entries added through this
            // list.
            CheckReadOnly();
            _list.Clear();

            var menu = Menu;
            if (menu != null)
                menu._byId.Clear();
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the collection.
        /// </summary>
        /// <param name="item">
        /// The object to remove from the collection.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        /// <returns>
        /// true if item is successfully removed; otherwise, false. This method also returns false if item was not found in the collection.
        /// </returns>
        public virtual bool Remove(ShellMenuItem item)
        {
            CheckReadOnly();

            if (item == null)
                throw new ArgumentNullException("item");

            var removed = _list.Remove(item);

            var menu = Menu;
            // The Id is removed from the map whether or not the item was found in the list.
            if (menu != null)
                menu._byId.Remove(item.Id);

            return removed;
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        /// <seealso cref="IList{T}.RemoveAt(int)"/>
        public virtual void RemoveAt(int index)
        {
            CheckReadOnly();
            // The item is read first to get its Id. An out-of-range index throws here, before
            // anything changes.
            var item = _list[index];
            _list.RemoveAt(index);

            var menu = Menu;
            if (menu != null)
                menu._byId.Remove(item.Id);
        }

        /// <summary>
        /// Inserts an item to the collection at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which item should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert into the collection.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        /// <seealso cref="IList{T}.Insert(int, T)"/>
        public virtual void Insert(int index, ShellMenuItem item)
        {
            CheckReadOnly();

            if (item == null)
                throw new ArgumentNullException("item");

            // Same id-map rule as Add: separators and SendTo items are not registered, and a
            // duplicate Id replaces the existing map entry.
            if (!item.IsSeparator && !(item is ShellMenuSendToItem))
            {
                var menu = Menu;
                if (menu != null)
                    menu._byId[item.Id] = item;
            }

            _list.Insert(index, item);
        }

        public virtual void Trace(int indent, TextWriter writer)
        {
            ShellMenu.Trace(_list, indent, writer);
        }

        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the collection.
        /// </param>
        /// <returns>
        /// true if item is found in the collection; otherwise, false.
        /// </returns>
        /// <seealso cref="ICollection{T}.Contains(T)"/>
        public virtual bool Contains(ShellMenuItem item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional array that is the destination of the elements copied from the collection.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in array at which copying begins.
        /// </param>
        /// <seealso cref="ICollection{T}.CopyTo(T[], int)"/>
        public virtual void CopyTo(ShellMenuItem[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through the collection.
        /// </returns>
        /// <seealso cref="IEnumerable{T}.GetEnumerator"/>
        public virtual IEnumerator<ShellMenuItem> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the collection.
        /// </param>
        /// <returns>
        /// The index of item if found in the collection; otherwise, -1.
        /// </returns>
        public virtual int IndexOf(ShellMenuItem item)
        {
            return _list.IndexOf(item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IIpcDictionaryConvertible.Convert()
        {
            return ConvertForIpcDictionary();
        }
    }
}
