using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Derivatives.Client.Entities.DesignDescription;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative
{
    /// <summary>
    /// The derivative service as the remote file systems and connectors use it: thumbnails, export
    /// registrations and their manifests, derivative content and translations.
    /// </summary>
    public interface IDerivativeConnection
    {
        Task<byte[]?> GetThumbnailAsync(string? fileUrn, int maximumSize, CancellationToken cancellationToken);

        RegisterDesignResult RegisterExportDesign(string? urn, DesignDescriptionRoot? designDescription, JObject? exportTo, bool bForce, string? channel, string? acmNamespace, CancellationToken cancellationToken);

        string GetExportManifestRaw(string? urn, string? acmNamespace, CancellationToken cancellationToken);

        bool GetDerivativeContent(string? urn, Stream outputStream, string? acmNamespace, CancellationToken cancellationToken);

        TranslateItemResult GetTranslateItem(string? urn, string? translationType, string? outputPath, string? acmNamespace, IDictionary<string, object>? customParameters, CancellationToken cancellationToken = default);

        Task<(bool success, string outputPath)> GetTranslateItemAsync(TranslationRequest request, CancellationToken cancellationToken = default);
    }
}
