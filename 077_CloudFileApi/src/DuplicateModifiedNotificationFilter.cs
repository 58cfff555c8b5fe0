/*
 * Decides which modified notifications for one file ID should be filtered, so that a content
 * change is kept over changes without content. Every modified notification qualifies, and the
 * shared filter utilities run the selection below against the queued notifications.
 */
namespace CloudFileApi
{
    using Melvitia.Common.Utilities.Collections;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CloudFileApi.Utilities;

    internal sealed class DuplicateModifiedNotificationFilter : IFileSystemNotificationFilter
    {
        private readonly IFileSystemNotificationFilterUtilities _utilities;

        public DuplicateModifiedNotificationFilter(IFileSystemNotificationFilterUtilities utilities)
        {
            _utilities = utilities ?? throw new System.ArgumentNullException(nameof(utilities));
        }

        public Task<IEnumerable<IFileSystemNotification>> GetNotificationsThatShouldBeFilteredAsync(IFileSystemNotification currentNotification)
        {
            return _utilities
                .FilterMatchingNotificationsAsync(
                    currentNotification,
                    NotificationQualifies,
                    IdentifyModificationNotificationsToFilter);

            bool NotificationQualifies(IFileSystemNotification notification)
            {
                return notification is IModifiedFileSystemNotification;
            }
        }

        private IEnumerable<IFileSystemNotification> IdentifyModificationNotificationsToFilter(IFileSystemNotification notification)
        {
            var modifiedNotification = (IModifiedFileSystemNotification)notification;
            List<IModifiedFileSystemNotification> matchingNotifications = _utilities
                .QueuedNotifications
                .OfType<IModifiedFileSystemNotification>()
                .Where(x => x.HasMatchingFileId(notification))
                .ToList();

            // A content-changing current notification supersedes all queued modifications of the
            // same file ID, so every match is returned.
            if (modifiedNotification.ContentChanged)
            {
                return matchingNotifications;
            }

            // When the current notification has no content change but a queued match does, the
            // queued content change is kept and the current one is filtered instead. For example,
            // with queued A (content) and B (no content) and current C (no content), the result is
            // B and C. Find spares only the first content change it finds.
            IModifiedFileSystemNotification contentNotification = matchingNotifications.Find(x => x.ContentChanged);
            if (contentNotification is null)
            {
                return matchingNotifications;
            }

            return matchingNotifications
                .ExceptOne(contentNotification)
                .Append(notification)
                .ToList();
        }
    }
}
