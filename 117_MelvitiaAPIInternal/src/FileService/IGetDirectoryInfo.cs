/*
 * Declares the contract for the directory info operation: one asynchronous call that takes a
 * directory info request and returns a directory info response built from it.
 */
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Autodesk.Common.Exceptions;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace Melvitia.API.Internal.FileService
{
	public interface IGetDirectoryInfo
	{
		Task<IGetDirectoryInfoResponse> ExecuteAsync(
			IGetDirectoryInfoRequest request);
	}
}
