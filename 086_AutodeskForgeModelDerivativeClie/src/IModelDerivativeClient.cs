using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client.Bubble;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http;
using Autodesk.Http.Fluent;

namespace Autodesk.Forge.Model.Derivative.Client {
    /// <summary>
    /// Client for operations on translated files.
    /// </summary>
    public interface IModelDerivativeClient : IDisposable {
        /// <summary>
        /// Calls /formats.
        /// </summary>
        /// <param name="properties">A dictionary whose values have to be of type string, List string or number, or
        /// the call will fail. The dictionary is later flattened and added to the query string of the request.
        /// For example:
        /// {
        ///     { "type", "svf" },
        ///     { "allRegions", "true" }
        /// }
        /// creates query string:
        /// type=svf&amp;allRegions=true.
        /// That query string is then added to the request for transport.
        /// </param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The response with the supported formats.</returns>
        Task<JsonResponse<GetFormatsResponse>> GetFormats(IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Calls /thumbnails.
        /// </summary>
        /// <param name="request">A GetThumbnailRequest object that encapsulates the request.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The response with the thumbnail stream.</returns>
        Task<StreamResponse> GetThumbnail(GetThumbnailRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Calls /manifest.
        /// </summary>
        /// <param name="request">A GetManifestRequest object that encapsulates the request.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The response with the manifest.</returns>
        Task<JsonResponse<Manifest>> GetManifest(GetManifestRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Calls /manifest.
        /// </summary>
        /// <param name="request">A GetDerivativeRequest object that encapsulates the request.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The response with the derivative stream.</returns>
        Task<StreamResponse> GetDerivative(GetDerivativeRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
