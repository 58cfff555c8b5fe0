/*
 * Registers a design for ATFX translation with the derivatives service. The export object from the
 * export builder goes into the request body, and "channel" and "force" are read from the custom
 * parameters. The call counts as accepted only when the response result is "success" or "created".
 * Any exception, cancellation included, gives false through the exception handler.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http.DevPortal;
using Melvitia.Derivative.Constants;
using Melvitia.Derivative.Workflows.Interfaces;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Handles registration of ATFX translation jobs.
/// </summary>
public sealed class AtfxTranslationRegistrar : IAtfxTranslationRegistrar
{
    private readonly IDerivativesClient _client;
    private readonly IDerivativeExceptionHandler _exceptionHandler;

    public AtfxTranslationRegistrar(IDerivativesClient client, IDerivativeExceptionHandler exceptionHandler)
    {
        _client = client;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<bool> RegisterTranslationAsync(
        string sourceUrn,
        JObject? exportObject,
        IDictionary<string, object>? customParameters,
        CancellationToken cancellationToken)
    {
        // The log context reads the export type from to[0].type with null-conditional access, so a
        // null or differently shaped export object logs a null type instead of throwing.
        return await _exceptionHandler.ExecuteAsync(
            () => RegisterTranslationImplAsync(sourceUrn, exportObject, customParameters, cancellationToken),
            false,
            "ATFX translation execution",
            new { sourceUrn, exportType = exportObject?["to"]?[0]?["type"]?.ToString() });
    }

    private async Task<bool> RegisterTranslationImplAsync(
        string sourceUrn,
        JObject? exportObject,
        IDictionary<string, object>? customParameters,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // Parameter keys match ignoring case. With no "channel" key, the default pair gives a null
        // channel.
        var channel = customParameters?.FirstOrDefault(p => p.Key.Equals("channel", StringComparison.OrdinalIgnoreCase)).Value?.ToString();
        // force is true only when the value's text equals "true" in any case. A boolean true
        // counts too, since its ToString is "True", while "1" or "yes" do not.
        var registerDesignRequest = CreateRegisterDesignRequest(
            customParameters?.FirstOrDefault(p => p.Key.Equals("force", StringComparison.OrdinalIgnoreCase))
                .Value?.ToString()?.Equals("true", StringComparison.OrdinalIgnoreCase) == true, sourceUrn,
            exportObject, channel!);
        var registerDesign =
            await _client.RegisterDesign(registerDesignRequest, null, cancellationToken)
                .ConfigureAwait(false);

        var responseBody = registerDesign?.Body?.Result;

        // Any other result text, an empty result or a missing body returns false.
        return !string.IsNullOrEmpty(responseBody) &&
               (responseBody.Equals("success", StringComparison.OrdinalIgnoreCase) ||
                responseBody.Equals("created", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The ACM session uses the WIPDM namespace constant with group checks on, the same session
    /// settings the file processor uses for downloads.
    /// </summary>
    private static RegisterDesignRequest CreateRegisterDesignRequest(bool bForce, string sourceUrn, JObject? exportObject, string channel)
    {
        var request = new RegisterDesignRequest
        {
            AcmSession = new AcmSession
            {
                Namespace = DerivativeConstants.WipdmNamespace,
                CheckGroups = true
            },
            Force = bForce,
            Body = new RegisterDesignBody
            {
                Design = sourceUrn,
                DesignDescription = null,
                Channel = channel,
                RegisterType = new RegisterType { Export = exportObject }
            }
        };
        return request;
    }
}
