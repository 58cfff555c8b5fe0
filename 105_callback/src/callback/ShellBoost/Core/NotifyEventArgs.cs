using System;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides data for <see cref="CBFSShellExtension.Notify">ShellExtension notify</see> event.
    /// </summary>
    public sealed class NotifyEventArgs : EventArgs, IWithIdList
    {
        /// <summary>
        /// Creates a new instance of <see cref="NotifyEventArgs">NotifyEventArgs</see>.
        /// </summary>
        /// <param name="idList">The item identifier list for the item that changed.</param>
        /// <param name="event">The event that occurred.</param>
        internal NotifyEventArgs(ShellItemIdList idList, SHCNE @event)
        {
            IdList = idList;
            Event = @event;
            // Only extended events carry a payload. Its data is read from the first item of the
            // list, and it stays null for other events, a null list, or an empty list.
            if (Event == SHCNE.SHCNE_EXTENDED_EVENT && idList != null && idList.Count > 0)
            {
                // for extended events, the client needs to look at the attached payload to
                // identify the specific event
                ExtendedEventData = idList[0].Payload;
                if (ExtendedEventData != null && ExtendedEventData.Length >= sizeof(int))
                {
                    ExtendedEvent = (SHCNEE)BitConverter.ToInt32(ExtendedEventData, 0);
                }
            }
        }

        /// <summary>
        /// Gets the Item identifier list to add.
        /// If SHCNE_RENAMEITEM is set, this parameter specifies the item identifier list
        /// for the previous item name.
        /// </summary>
        public ShellItemIdList IdList
        {
            get;
        }

        /// <summary>
        /// Gets the event that occurred.
        /// </summary>
        public SHCNE Event
        {
            get;
        }

        /// <summary>
        /// Gets the <see cref="callback.ShellBoost.Core.WindowsShell.SHCNEE"/> based on
        /// <see cref="ExtendedEventData"/>.
        /// If the event is <see cref="callback.ShellBoost.Core.WindowsShell.SHCNE.SHCNE_EXTENDED_EVENT"/>
        /// is not set, or if the <see cref="IdList"/> does not contain appropriate
        /// extended data, this member is undefined.
        /// </summary>
        public SHCNEE ExtendedEvent
        {
            get;
        }

        /// <summary>
        /// Gets the value of the  <see cref="P:ShellItem.Path"/> property
        /// for the first item in the <see cref="IdList"/> if that list is not null;
        /// oterwise, this property returns null.
        /// </summary>
        public string Path
        {
            // Computed from IdList on every access. When IdList is null, the result is null.
            get { return IdList?.GetPath(); }
        }

        /// <summary>
        /// Gets the value of the <see cref="P:ShellItem.Path"/> property
        /// for the first item in the <see cref="IdList"/> if that list is not null
        /// and that item has a file system path; otherwise, this property returns null.
        /// </summary>
        public string FileSystemPath
        {
            // Like Path, this is computed on every access. It is null when IdList is null.
            get { return IdList?.GetFileSystemPath(); }
        }

        /// <summary>
        /// If the <see cref="Event"/> is <see cref="callback.ShellBoost.Core.WindowsShell.SHCNE.SHCNE_EXTENDED_EVENT"/>
        /// is not set, or if the <see cref="IdList"/> does not contain appropriate
        /// extended data, this member is undefined.
        /// </summary>
        public byte[] ExtendedEventData
        {
            get;
        }
    }
}
