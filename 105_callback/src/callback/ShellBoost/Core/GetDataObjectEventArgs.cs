/*
 * Event data asking a handler to build a data object for items in a folder. The handler collects
 * item ID lists and raw clipboard formats, and can set DontUseDefaultDataObjects. Both collections
 * are exposed read-only, and formats can be added only through the explicit IDataObjectFormats
 * method.
 */
using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core
{
    public sealed class GetDataObjectEventArgs : EventArgs, IDataObjectFormats
    {
        private readonly List<ShellItemIdList> _dataObjects;
        private readonly Dictionary<int, byte[]> _formats;

        internal GetDataObjectEventArgs(ShellFolder folder, List<ShellItem> items, IntPtr hwnd)
        {
            Folder = folder;
            Items = items;
            _dataObjects = new List<ShellItemIdList>();
            _formats = new Dictionary<int, byte[]>();
            Hwnd = hwnd;
        }

        public ShellFolder Folder { get; }

        public IReadOnlyList<ShellItem> Items { get; }

        public IntPtr Hwnd { get; }

        public IReadOnlyList<ShellItemIdList> DataObjects => _dataObjects;

        public IReadOnlyDictionary<int, byte[]> Formats => _formats;

        public bool DontUseDefaultDataObjects { get; set; }

        public void AddDataObjects(IEnumerable<IWithIdList> items)
        {
            // A null sequence is ignored and null entries are skipped, whereas AddDataObject
            // throws on null.
            if (items == null)
                return;

            foreach (var i in items)
            {
                if (i != null)
                {
                    AddDataObject(i);
                }
            }
        }

        public void AddDataObject(IWithIdList item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            AddDataObject(item.IdList);
        }

        public void AddDataObject(ShellItemIdList idList)
        {
            if (idList == null)
                throw new ArgumentNullException(nameof(idList));

            // Every ID list after the first must have the same Parent as the first one. A
            // mismatch, checked with the != operator, throws ArgumentException and the list is not
            // added.
            if (_dataObjects.Count > 0)
            {
                if (_dataObjects[0].Parent != idList.Parent)
                    throw new ArgumentException(null, nameof(idList));
            }

            _dataObjects.Add(idList);
        }

        /// <summary>
        /// Writing the same format number twice keeps only the later bytes.
        /// </summary>
        void IDataObjectFormats.SetFormat(int format, byte[] bytes) => _formats[format] = bytes;
    }
}
