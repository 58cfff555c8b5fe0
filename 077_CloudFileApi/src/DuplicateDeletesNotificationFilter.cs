/*
 * Picks out duplicate deletes. A delete reported by the placeholder source qualifies, and for it
 * the queued notifications are searched for a delete of the same file ID reported by the file
 * system monitor. Both tests are handed to the shared filter utilities, which build the returned
 * set.
 */
namespace CloudFileApi
{
    using Autodesk.Common.Logging;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CloudFileApi.Utilities;

    internal sealed class DuplicateDeletesNotificationFilter : IFileSystemNotificationFilter
    {
        private readonly IFileSystemNotificationFilterUtilities _utilities;

        public DuplicateDeletesNotificationFilter(IFileSystemNotificationFilterUtilities utilities)
        {
            _utilities = utilities ?? throw new System.ArgumentNullException(nameof(utilities));
        }

        public Task<IEnumerable<IFileSystemNotification>> GetNotificationsThatShouldBeFilteredAsync(IFileSystemNotification currentNotification)
        {
            return _utilities
                .FilterMatchingNotificationsAsync(
                    currentNotification,
                    NotificationQualifies,
                    QueueGetMatchingDeleteByMonitor);

            // This is a static local function, so it uses no instance state. Deletes from any
            // other source, and all non-delete notifications, do not qualify.
            static bool NotificationQualifies(IFileSystemNotification notification)
            {
                return notification is IDeletedFileSystemNotification deletedNotification
                       && deletedNotification.Source == IFileSystemNotification.NotificationSource.Placeholder;
            }
        }

        /// <summary>
        /// FirstOrDefault returns only the first monitor delete with a matching file ID, or null
        /// when the queue holds none.
        /// </summary>
        private IFileSystemNotification QueueGetMatchingDeleteByMonitor(IFileSystemNotification notification)
        {
            return _utilities
                .QueuedNotifications
                .OfType<IDeletedFileSystemNotification>()
                .FirstOrDefault(x => x.HasMatchingFileId(notification)
                                     && x.Source == IFileSystemNotification.NotificationSource.FileSystemMonitor);
        }
    }
}
