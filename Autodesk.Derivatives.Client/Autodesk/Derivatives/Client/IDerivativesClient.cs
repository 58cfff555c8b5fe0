using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http.Fluent;

namespace Autodesk.Derivatives.Client
{
    /// <summary>
    /// The derivatives service: registering designs for translation, their manifests, thumbnails
    /// and derivative content. <paramref name="properties"/> travel with the request to the
    /// pipeline's handlers (for example "region"). A failure status throws
    /// <see cref="DerivativesClientException"/>.
    /// </summary>
    public interface IDerivativesClient : IDisposable
    {
        Task<StreamResponse> GetThumbnail(GetThumbnailRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        Task<JsonResponse<DesignTreeNode>> GetManifest(GetManifestRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        /// <summary>The manifest as the service sent it, unparsed.</summary>
        Task<JsonResponse<string>> GetManifestRaw(GetManifestRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        Task<StreamResponse> GetDerivativeContent(GetDerivativeContentRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        /// <summary>Whether a derivative's content can be fetched now: 200 when it can, 202 while it is still being made, 404 when there is none.</summary>
        Task<HttpStatusCode> CheckDerivativeContent(GetDerivativeContentRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        Task<StreamResponse> GetViewingDerivative(GetViewingDerivativeRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        Task<RegisterDesignResult> RegisterDesign(RegisterDesignRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);

        Task<JsonResponse<GetEndpointsResponse>> GetEndpoints(GetEndpointsRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default);
    }
}
