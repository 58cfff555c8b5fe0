/*
 * Provides an extension method that tries to download the derivative manifest of a URN into
 * outputPath and maps the outcome to a TranslateItemResult. Non-derivative requests, an empty URN
 * and a 404 from the model derivative service all report TranslationRequired, so the caller must
 * translate; a Warning result from the download maps to Warning and any other result to Completed.
 * Other exceptions, including other HTTP errors, propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client;
using Autodesk.Forge.Model.Derivative.Client.Bubble;
using Autodesk.Http;
using Melvitia.Common.Contracts.Currency;
using Autodesk.Extensions.Conversion;
using Melvitia.FileSystem.Common.Contracts.Currency;

namespace Melvitia.RemoteFileSystem.AccDocs.Server
{
    internal static class Translation
    {
        public static async Task<TranslateItemResult> GetTranslateItem(
            this IManifestDownloader manifestDownloader,
            string urn,
            string translationType,
            string outputPath,
            IDictionary<string, object> customParameters,
            CancellationToken ct)
        {
            Check.IsNotNull(manifestDownloader, nameof(manifestDownloader));
            Check.IsNotNull(urn, nameof(urn));
            Check.IsNotNull(translationType, nameof(translationType));
            Check.IsNotNull(outputPath, nameof(outputPath));
            Check.IsNotNull(customParameters, nameof(customParameters));

            //It's not that push and derivative are identical idea, as all the assets that are created
            //in the derivative will be available at the same location as push.
            if (!string.Equals(translationType, OutputType.Derivative.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return TranslateItemResult.TranslationRequired;
            }

            // Reached only after the null checks, so this catches an empty string; the type
            // comparison above ignores letter case.
            if (!urn.Any())
            {
                return TranslateItemResult.TranslationRequired;
            }

            // Requests source metadata, source content and both input and output derivatives for
            // the derivative output, delivered as a zip.
            var filter = new ManifestFilter
            {
                OutputType = OutputType.Derivative,
                Role = ManifestRoles.SourceMetadata
                   | ManifestRoles.SourceContent
                   | ManifestRoles.InputDerivatives
                   | ManifestRoles.OutputDerivatives,
                ConsumeAsZip = true
            };

            try
            {
                // The URN is encoded before it is passed to the downloader; the unencoded value is
                // used only for the empty check.
                string safeUrn = urn.SafeUrlEncode_RFC6920();

                Result task = await manifestDownloader
                                  .Download(safeUrn, filter, outputPath, customParameters, ct)
                                  .ConfigureAwait(false);
                return task == Result.Warning ? TranslateItemResult.Warning : TranslateItemResult.Completed;
            }
            catch (ModelDerivativeException modelDerivativeException)
                when (modelDerivativeException.Response.StatusCode == HttpStatusCode.NotFound)
            {
                return TranslateItemResult.TranslationRequired;
            }
        }
    }
}
