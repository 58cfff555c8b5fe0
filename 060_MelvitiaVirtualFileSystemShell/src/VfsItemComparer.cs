/*
 * Orders shell items in the storage-provider UI status column by the numeric StorageProviderState
 * read from each item's file system path. TryCompare returns false for every other column. That
 * lets the caller fall back to its default comparison.
 */
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Melvitia.VirtualFileSystem.Shell.ShellProperties;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal sealed class VfsItemComparer : IVfsItemComparer
    {
        private readonly INativeShellPropertyReader _propertyReader;

        public VfsItemComparer(INativeShellPropertyReader propertyReader)
        {
            Check.IsNotNull(propertyReader, nameof(propertyReader));
            this._propertyReader = propertyReader;
        }

        public bool TryCompare(ShellItem itemA, ShellItem itemB, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            // Only the property Id is checked, not the format ID of the key.
            if (column.PropertyKey.Id != callback.ShellBoost.Core.WindowsPropertySystem.System.StorageProviderUIStatus.Id)
            {
                value = default(CompareIdReturnValue);
                return false;
            }

            uint sortValueA = GetSortValue(itemA);
            uint sortValueB = GetSortValue(itemB);

            // Sorting is ascending by raw state value; for example states 1 and 3 give LessThan.
            if (sortValueA < sortValueB)
            {
                value = CompareIdReturnValue.LessThan;
            }
            else if (sortValueA > sortValueB)
            {
                value = CompareIdReturnValue.GreaterThan;
            }
            else
            {
                value = CompareIdReturnValue.Equal;
            }

            return true;
        }

        /// <summary>
        /// An item whose state cannot be read, or reads as null, sorts as 0 and so comes before
        /// items with a state. A value that is read must be a boxed uint for the unboxing cast to
        /// succeed.
        /// </summary>
        private uint GetSortValue(ShellItem item)
        {
            uint sortValue = 0;
            if (_propertyReader.TryGetPathProperty(item.FileSystemPath, callback.ShellBoost.Core.WindowsPropertySystem.System.StorageProviderState, out object fileValue))
            {
                if (fileValue != null)
                {
                    sortValue = (uint)fileValue;
                }
            }

            return sortValue;
        }
    }
}
