using System;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Represent data for the <see cref="ChangeNotifier.Notify" /> event.
    /// </summary>
    public sealed class ChangeNotifyEventArgs : EventArgs
    {
        internal ChangeNotifyEventArgs(ShellItemIdList idl1, ShellItemIdList idl2, WindowsShell.SHCNE @event)
        {
            IdList1 = idl1;
            IdList2 = idl2;
            Event = @event;
            // Extended data is filled only for SHCNE_EXTENDED_EVENT, from the Payload of the first
            // item of each list. For other events, or for a null or empty list, it stays null.
            if (Event == WindowsShell.SHCNE.SHCNE_EXTENDED_EVENT)
            {
                if (idl1 != null && idl1.Count> 0)
                {
                    ExtendedEventData1 = idl1[0].Payload;
                    if (ExtendedEventData1 != null && ExtendedEventData1.Length >= sizeof(int))
                    {
                        ExtendedEvent = (WindowsShell.SHCNEE)BitConverter.ToInt32(ExtendedEventData1, 0);
                    }
                }
                if (idl2 != null && idl2.Count > 0)
                {
                    ExtendedEventData2 = idl2[0].Payload;
                }
            }
        }

        /// <summary>
        /// Gets the first <see cref="ShellItemIdList" /> object for which the notification occurred.
        /// This value depends upon the notification.
        /// </summary>
        public ShellItemIdList IdList1 { get; }

        /// <summary>
        /// Gets the second <see cref="ShellItemIdList" /> object for which the notification occurred.
        /// This value depends upon the notification.
        /// </summary>
        public ShellItemIdList IdList2 { get; }

        /// <summary>
        /// Gets the event which has been raised.
        /// </summary>
        public WindowsShell.SHCNE Event { get; }

        public WindowsShell.SHCNEE ExtendedEvent { get; }

        /// <summary>
        /// The path properties are computed on every access and give null when the matching list is
        /// null.
        /// </summary>
        public string Path1 => IdList1?.GetPath();

        public string Path2 => IdList2?.GetPath();

        public string FileSystemPath1 => IdList1?.GetFileSystemPath();

        public string FileSystemPath2 => IdList2?.GetFileSystemPath();

        public byte[] ExtendedEventData1 { get; }

        public byte[] ExtendedEventData2 { get; }
    }
}
