/*
 * Notification processor: enqueue notifications, start or stop processing, and observe them
 * through ProcessingNotification.
 */
using System;

namespace CloudFileApi
{
	public interface IFileSystemNotificationProcessor
	{
		event Action<IFileSystemNotification> ProcessingNotification;
		void Start();
		void Stop();

		void EnqueueNotification(IFileSystemNotification notification);
	}
}
