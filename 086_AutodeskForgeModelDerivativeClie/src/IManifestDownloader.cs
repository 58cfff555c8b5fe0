using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client.Bubble;

namespace Autodesk.Forge.Model.Derivative.Client {
    /// <summary>
    /// An interface for a class that is in charge of downloading a translated file to local disk or stream.
    /// </summary>
    public interface IManifestDownloader {
        /// <summary>
        /// Downloads a manifest, as well as all its derivatives to disk.
        /// This download will check until the manifest's status is "success", or attempts exceed the maximum.
        /// </summary>
        /// <param name="encodedUrn">The URN as string.</param>
        /// <param name="filter">A filter that allows only some
        /// derivatives to be downloaded (as they are often huge).</param>
        /// <param name="destination">The destination directory.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A Result object indicating success or failure.</returns>
        Task<Result> Download(string encodedUrn, ManifestFilter filter, string destination, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Downloads a manifest, as well as all its derivatives to disk.
        /// This download will check until the manifest's status is "success", or attempts exceed the maximum.
        /// </summary>
        /// <param name="urn">The URN.</param>
        /// <param name="filter">A filter that allows only some
        /// derivatives to be downloaded (as they are often huge).</param>
        /// <param name="destination">The destination directory.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A Result object indicating success or failure.</returns>
        Task<Result> Download(Urn urn, ManifestFilter filter, string destination, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Downloads a single derivative, without downloading the manifest, to a destination stream.
        /// </summary>
        /// <param name="urn">The urn of the original model.</param>
        /// <param name="derivativeUrn">The URN of the individual derivative.</param>
        /// <param name="destination">A stream to write the file to.</param>
        /// <param name="properties">See GetFormats for info on properties.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A task that completes when the derivative has been written.</returns>
        Task DownloadDerivative(Urn urn, Urn derivativeUrn, Stream destination, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
