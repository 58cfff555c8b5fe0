/*
 * Contract for setting pin status: one asynchronous call from a request to a response.
 */
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.FileService
{
	public interface ISetPinStatus
	{
		Task<ISetPinStatusResponse> ExecuteAsync(ISetPinStatusRequest request);
	}
}
