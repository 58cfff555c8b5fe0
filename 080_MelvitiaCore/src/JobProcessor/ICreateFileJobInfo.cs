/*
 * Supplies a create-file job with its parent folder id and reference lists, and receives the
 * remote file and uploaded UTC last-write time on completion.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.JobProcessor
{
	internal interface ICreateFileJobInfo
	{
		IFileSystemId GetParentFolderId();
		IEnumerable<IFileSystemReference> GetReferenceIds();
		IEnumerable<IFileSystemReference> GetCircularReferenceParentIds();
		void OnCompletion(IRemoteFile remoteFile, System.DateTime uploadedLastWriteTimeUtc);
	}
}
