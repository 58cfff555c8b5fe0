using System;
using System.Collections.Generic;
using ShellN;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// The item list of an Explorer view (IFolderView / IFolderView2).
    /// </summary>
    public class FolderView
    {
        private readonly IShellView _shellView;
        private readonly IFolderView _folderView;

        internal FolderView(IShellView shellView, IFolderView folderView)
        {
            _shellView = shellView;
            _folderView = folderView ?? throw new ArgumentNullException(nameof(folderView));
        }

        public View View => _shellView == null ? null : new View(_shellView);

        public static FolderView FromNativeObject(object obj)
        {
            if (obj is FolderView folderView)
                return folderView;

            if (obj is IFolderView native)
                return new FolderView(obj as IShellView, native);

            return null;
        }

        internal static IEnumerable<Item> Enumerate(IShellItemArray array)
        {
            if (array == null)
                yield break;

            if (array.GetCount(out var count).IsError)
                yield break;

            for (var i = 0; i < count; i++)
            {
                if (array.GetItemAt(i, out var shellItem).IsError || shellItem == null)
                    continue;

                var item = Item.FromItem(shellItem, false);
                if (item != null)
                    yield return item;
            }
        }

        /// <summary>The index of the first item that <paramref name="predicate"/> accepts; -1 when none does.</summary>
        public int GetItemIndex(Func<Item, bool> predicate, SVGIO flags = SVGIO.SVGIO_ALLVIEW, bool throwOnError = true)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            if (!(_folderView is IFolderView2 view2))
                return -1;

            var hr = view2.ItemCount(flags, out var count);
            if (hr.IsError)
            {
                hr.ThrowOnError(throwOnError);
                return -1;
            }

            for (var i = 0; i < count; i++)
            {
                if (view2.GetItem(i, typeof(IShellItem).GUID, out var obj).IsError || !(obj is IShellItem shellItem))
                    continue;

                var item = Item.FromItem(shellItem, true);
                if (item != null && predicate(item))
                    return i;
            }
            return -1;
        }

        public int SelectItem(int index, SVSIF flags, bool throwOnError = true) => _folderView.SelectItem(index, flags).ThrowOnError(throwOnError);

        public int DeselectAllItems(bool throwOnError = true) => _folderView.SelectItem(-1, SVSIF.SVSI_DESELECTOTHERS).ThrowOnError(throwOnError);

        /// <summary>Puts the focused item's name in edit mode.</summary>
        public int DoRename(bool throwOnError = true)
        {
            if (!(_folderView is IFolderView2 view2))
                return HRESULT.E_NOINTERFACE;

            return view2.DoRename().ThrowOnError(throwOnError);
        }

        public int SetText(FVTEXTTYPE type, string text, bool throwOnError = true)
        {
            if (!(_folderView is IFolderView2 view2))
                return HRESULT.E_NOINTERFACE;

            return view2.SetText(type, text).ThrowOnError(throwOnError);
        }
    }
}
