/*
 * Outward contract the cloud filter side calls: report lock holders for a path, forward change
 * notifications, list a folder's placeholders matching a pattern, hydrate a file or empty content
 * through a buffer and TransferData callback, approve moves, and note file opens.
 */
using Melvitia.Common.Contracts.Currency;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CloudFileApi
{
	public interface IFileSystemDispatch
	{
		void ObjectLocksChanged(string path, IEnumerable<ProcessInfo> processInfos);
		Task NotifyFilesystemChangedAsync(IFileSystemNotification notification);
		GetPlaceholdersResponse GetPlaceholders(IPlaceholderIdentity folderId, string path, string pattern);
		HydratePlaceholderStatus HydratePlaceholderWithEmptyContent(byte[] buffer, long totalLength, System.Action<TransferData> transfer);
		Task<HydratePlaceholderStatus> HydratePlaceholderAsync(IPlaceholderIdentity fileId, string path, byte[] buffer, long totalLength, System.Threading.CancellationToken ct, System.Action<TransferData> transfer);
		bool ShouldMove(string oldPath, string newPath);
		void OnFileOpened(string filePath);
	}
}
