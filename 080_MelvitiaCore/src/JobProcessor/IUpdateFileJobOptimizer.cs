/*
 * Decides asynchronously whether uploading a local file can be skipped, using the remote file
 * system and the file's id.
 */
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.JobProcessor
{
	internal interface IUpdateFileJobOptimizer
	{
		Task<bool> CanSkipUploadAsync(
			FilePath filePath,
			IRemoteFileSystem remoteFileSystem,
			FileSystemId fileId);
	}
}
