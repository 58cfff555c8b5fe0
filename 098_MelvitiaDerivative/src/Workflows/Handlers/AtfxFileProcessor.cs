/*
 * Downloads a finished ATFX derivative into a folder. ProcessOutputAsync wraps the work in the
 * exception handler, so any exception, including the one for an empty output path, becomes (false,
 * outputPath) instead of a throw. The implementation resolves a file name, requests the content
 * for the escaped output URN and streams the body to disk. On success the returned path is the
 * full file path; on a failure it is the folder that was passed in.
 */
#nullable enable
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Melvitia.Derivative.Services;
using Melvitia.Derivative.Workflows.Interfaces;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.Derivative.Constants;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Handles processing of ATFX derivative outputs.
/// </summary>
public sealed class AtfxFileProcessor : IFileProcessor
{
    private readonly IDerivativesClient _client;
    private readonly IDerivativeUtilityService _derivativeUtilityService;
    private readonly IDerivativeExceptionHandler _exceptionHandler;

    public AtfxFileProcessor(IDerivativesClient client, IDerivativeUtilityService derivativeUtilityService, IDerivativeExceptionHandler exceptionHandler)
    {
        _client = client;
        _derivativeUtilityService = derivativeUtilityService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<(bool Success, string OutputPath)> ProcessOutputAsync(
        TranslationResult result,
        string? fileName,
        string outputPath,
        CancellationToken cancellationToken)
    {
        // A cancellation is also returned as (false, outputPath), but unlike other exceptions it
        // is not logged.
        return await _exceptionHandler.ExecuteAsync(
            () => ProcessOutputImplAsync(outputPath, fileName, result, cancellationToken),
            (false, outputPath),
            "ATFX file processing",
            new { result.OutputUrn, fileName, outputPath })
            .ConfigureAwait(false);
    }

    private async Task<(bool Success, string OutputPath)> ProcessOutputImplAsync(
        string outputPath,
        string? fileName,
        TranslationResult result,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (string.IsNullOrEmpty(outputPath))
        {
            throw new ArgumentException("Output path cannot be null or empty");
        }

        // The name from the utility service wins, and the caller's fileName is used only when that
        // service returns null.
        var resolvedFileName = _derivativeUtilityService.GetDerivativeFileName(fileName, result.OutputUrn) ?? fileName!;

        var fullOutputPath = Path.Combine(outputPath, resolvedFileName);
        // The URN is percent-escaped with Uri.EscapeDataString before it goes into the request.
        var urn = Uri.EscapeDataString(result.OutputUrn);

        var request = new GetDerivativeContentRequest
        {
            AcmSession = new AcmSession
            {
                Namespace = DerivativeConstants.WipdmNamespace,
                CheckGroups = true
            },
            Urn = urn
        };
        StreamResponse? response = await _client.GetDerivativeContent(request, null, cancellationToken)
            .ConfigureAwait(false);

        // With no body, nothing is written and no file is created.
        if (response?.Body == null)
        {
            return (false, outputPath);
        }

        using var body = response.Body;

        // FileMode.Create overwrites any existing file of the same name in the output folder.
        using var fileStream = new FileStream(fullOutputPath, FileMode.Create,
            FileAccess.Write);

        // The copy uses an 81920-byte buffer, and the token can stop it part way.
        await body.CopyToAsync(fileStream, 81920, cancellationToken).ConfigureAwait(false);
        await fileStream.FlushAsync(cancellationToken).ConfigureAwait(false);

        // Only this path returns the full file path; every other outcome returns the folder given
        // by the caller.
        return (true, fullOutputPath);
    }


}
