/*
 * Wraps a fluent REST client to make two GET calls to the drive service and return each JSON body
 * deserialized into a response model. GetDriveInfoAsync sends the request named "GetDriveInfo"
 * with no extra path fragments. It uses a marshaller that reports a 404 as a user-without-drive
 * exception. GetPrivateFolderShares builds the path collections/{id}/shares/private/shared-with-me
 * from the request's collection id. For both calls, failures are turned into exceptions by the
 * marshallers instead of being returned as results.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Melvitia.Connector.ADrive.DriveMicroService.Requests;
using Melvitia.Connector.ADrive.DriveMicroService.Responses;

namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal sealed class DriveMicroService : IDriveMicroService
    {
        /// <summary>
        /// Built by DriveMicroServiceClientFactory from the pipeline builder and options the DI
        /// setup provides; this class adds only method, path and error mapping.
        /// </summary>
        private readonly IFluentRestClient _client;

        public DriveMicroService(IFluentRestClient client)
        {
            _client = client;
        }

        public async Task<JsonResponse<DriveInfoResponse>> GetDriveInfoAsync(DriveMicroServiceRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await _client.BuildRequest("GetDriveInfo")
                .GET.SendingNoBody.WithExceptionOnFailure(new GetDriveInfoExceptionMarshaller()).GetResponseAsync<DriveInfoResponse>(cancellationToken).ConfigureAwait(false);
        }

        public async Task<JsonResponse<GetPrivateFolderSharesResponse>> GetPrivateFolderShares(GetPrivateFolderSharesRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The collection id is URL-encoded before it becomes a path segment, so a '/' or '?'
            // inside it cannot change the route; for example "a/b" becomes "a%2Fb".
            return await _client.BuildRequest("GetPrivateFolderShares")
                .GET.AddPathFragment("collections").AddPathFragment(WebUtility.UrlEncode(request.CollectionId)).AddPathFragment("shares").AddPathFragment("private").AddPathFragment("shared-with-me")
                .SendingNoBody.WithExceptionOnFailure(new DriveMicroServiceExceptionMarshaller()).GetResponseAsync<GetPrivateFolderSharesResponse>(cancellationToken).ConfigureAwait(false);
        }

        #region IDisposable Pattern

        /// <summary>
        /// Empty, so disposing this wrapper leaves the injected client untouched.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
