using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client.Bubble;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// A simple implementation of manifest downloading.
    /// </summary>
    public class ManifestDownloader : IManifestDownloader
    {
        public ManifestDownloader(IModelDerivativeClientSelector selector, IResumableStreamCopier copier, IFileOps fileOps)
        {
            _selector = selector;
            _copier = copier;
            _fileOps = fileOps;
        }

        public async Task<Result> Download(string encodedUrn, Bubble.ManifestFilter filter, string destination, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default)
        {
            // The encoded URN is URL-safe Base64 and is decoded before being parsed.
            return await Download(Urn.FromString(Autodesk.Extensions.Conversion.SafeBase64.SafeUrlDecode_RFC6920(encodedUrn)), filter, destination, properties, cancellationToken).ConfigureAwait(false);
        }

        public async Task<Result> Download(Urn urn, Bubble.ManifestFilter filter, string destination, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default)
        {
            // The manifest is fetched first; a missing output type means nothing to download. The
            // resource items are looked for only in the manifest of the finished translation.
            Bubble.ManifestItem? manifest = await GetManifest(urn, filter.OutputType, properties, cancellationToken).ConfigureAwait(false);
            if (manifest == null)
            {
                return Result.DerivativeNotFound;
            }

            // This polls every five seconds until progress reaches the maximum, with no upper
            // limit; only the cancellation token stops it.
            while (manifest!.Progress != Constants.PROGRESS_MAX)
            {
                await Task.Delay(CHECK_PROG_DELAY, cancellationToken).ConfigureAwait(false);
                manifest = await GetManifest(urn, filter.OutputType, properties, cancellationToken).ConfigureAwait(false);
            }
            // The status is read only after progress is complete, so a failed conversion is
            // reported as TranslationFailed, not as a missing resource.
            if (manifest.Status != Bubble.Status.SUCCESS)
            {
                return Result.TranslationFailed;
            }

            IList<Bubble.ManifestItem> items = manifest.GetAllChildrenByRoleAndType(filter.Role, Bubble.ManifestItemType.RESOURCE);
            if (items.Count == 0)
            {
                return Result.NoResource;
            }

            foreach (var item in items)
            {
                // Items were chosen by the RESOURCE type, so each is expected to be a
                // ResourceManifestItem.
                Bubble.ResourceManifestItem resource = item as Bubble.ResourceManifestItem;
                string path = _fileOps.GeneratePath(destination, resource.ResourceURN);
                using (Stream file = _fileOps.CreateFile(path))
                {
                    await DownloadDerivative(Utils.GetDesignUrn(resource.ResourceURN), resource.ResourceURN, file, properties, cancellationToken).ConfigureAwait(false);
                }

                // Dependent files are fetched only after the main resource is fully written, since
                // consuming reads that file from disk.
                if (filter.ConsumeAsZip)
                {
                    await ConsumeDerivative(resource, destination, properties, cancellationToken).ConfigureAwait(false);
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Wrap calls to the ModelDerivativeApi into a stream, which can be used to write to file or elsewhere.
        /// The derivative urn changes based on the url that is given for getting manifest and  converting 
        /// to a zip folder. Opt for a more generic method to download a Urn.
        /// </summary>
        /// <param name="urn">The urn of the model or drawing</param>
        /// <param name="derivativeUrn">The URN of the derivative. A single Urn can have multiple derivatives with
         /// different versions. If a version is unknown, it is not required here. <see cref="GetDerivativeRequest.DerivativeUrn"/></param>
        /// <param name="destination">The destination stream where information shall be streamed into.</param>
        /// <param name="properties">A dictionary of optional properties from the request pipeline</param>
        public async Task DownloadDerivative(Urn urn, Urn derivativeUrn, Stream destination, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            var request = new GetDerivativeRequest()
            {
                Urn = urn,
                DerivativeUrn = derivativeUrn
            };

            IModelDerivativeClient client = _selector.GetClient(urn);
            // If the transfer breaks, the resume delegate asks again with a Range starting at the
            // bytes already written, so the file continues instead of restarting.
            await _copier.StreamInto(destination, BUFFER_SIZE, null, async (ct) => await client.GetDerivative(request, properties, cancellationToken).ConfigureAwait(false), async (writtenSoFar, ct) =>
            {
                request.Range = new System.Net.Http.Headers.RangeHeaderValue(writtenSoFar, null);
                return await client.GetDerivative(request, properties, cancellationToken).ConfigureAwait(false);
            }, cancellationToken).ConfigureAwait(false);
        }

        private async Task<Bubble.ManifestItem?> GetManifest(Urn urn, OutputType outputType, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            var request = new GetManifestRequest()
            {
                Urn = urn
            };

            Http.Fluent.JsonResponse<Bubble.Manifest> manifest = await _selector.GetClient(urn).GetManifest(request, properties, cancellationToken).ConfigureAwait(false);
            return manifest.Body.GetChildByOutputType(outputType);
        }

        private async Task ConsumeDerivative(ResourceManifestItem resource,
            string destination,
            IDictionary<string, object>? properties = null,
            CancellationToken cancellationToken = default)
        {
            // Resources that cannot be consumed have no dependent assets to fetch.
            if (!resource.Consumable())
            {
                return;
            }

            string path = _fileOps.GeneratePath(destination, resource.ResourceURN);
            var derivative = resource.Consume(path);

            foreach (var element in derivative.Assets)
            {
                // Each asset keeps its relative folders under the destination, so assets with the
                // same file name in different folders do not overwrite one another.
                path = _fileOps.GeneratePath(destination, element);
                using (Stream file = _fileOps.CreateFile(path))
                {
                    await DownloadDerivative(Utils.GetDesignUrn(element), Urn.FromString(element), file, properties, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        private readonly IModelDerivativeClientSelector _selector;
        private readonly IResumableStreamCopier _copier;
        private readonly IFileOps _fileOps;
        private const int BUFFER_SIZE = 81920;
        private static readonly TimeSpan CHECK_PROG_DELAY = TimeSpan.FromSeconds(5);
    }
}
