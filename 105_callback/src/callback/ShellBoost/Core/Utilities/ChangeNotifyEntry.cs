namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Represents an entry to watch for change notification through the <see cref="ChangeNotifier" /> class.
    /// </summary>
    public class ChangeNotifyEntry : IWithIdList
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="ChangeNotifyEntry" /> class.
        /// </summary>
        /// <param name="idList">An <see cref="ShellItemIdList" /> object that references an item
        /// to watch for change notifications.</param>
        /// <param name="recursive">'True' to receive notifications from the identifier list 
        /// and all its subfolders; otherwise, 'False'.</param>
        public ChangeNotifyEntry(ShellItemIdList idList, bool recursive = false)
        {
            // Recursive defaults to false here, whereas the ChangeNotifier constructor defaults to
            // true and passes its own value explicitly.
            IdList = idList;
            IsRecursive = recursive;
        }

        /// <summary>
        /// Through IWithIdList an entry can also be handed to the ChangeNotifier constructor, which
        /// reads only this list.
        /// </summary>
        public ShellItemIdList IdList { get; }

        /// <summary>
        /// Gets a value indicating whether to receive notifications from the identifier list 
        /// and all its subfolders; otherwise, 'False'.
        /// </summary>
        public bool IsRecursive { get; }
    }
}
