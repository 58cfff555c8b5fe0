/*
 * Declares the contract for the file info operation: one asynchronous call that takes a file info
 * request and returns its response with status, sync, job and lock details.
 */
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using FileInfo = System.IO.FileInfo;

namespace Melvitia.API.Internal.FileService
{
	public interface IGetFileInfo
	{
		Task<IGetFileInfoResponse> ExecuteAsync(IGetFileInfoRequest request);
	}
}
