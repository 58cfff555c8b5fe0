/*
 * Turns an export type and an optional "advanced" JSON parameter into an ATFX export request
 * shaped {"to":[{"type":..., "advanced":...}]}, and returns an id derived from the options.
 * BuildExportObject rejects any type other than ATFX. It runs the parsing and assembly inside the
 * exception handler, so an exception yields null instead of propagating. The options id is the
 * caller's options text in Base64, and it is also written into the options as
 * "advanced_options_id" so the same value can be matched later.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Derivative.Workflows.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Builds export objects for ATFX format.
/// </summary>
public sealed class AtfxExportBuilder : IExportBuilder
{
    private readonly IDerivativeExceptionHandler _exceptionHandler;

    public AtfxExportBuilder(IDerivativeExceptionHandler exceptionHandler)
    {
        _exceptionHandler = exceptionHandler;
    }

    public JObject? BuildExportObject(string exportType, IDictionary<string, object>? customParameters, out string? optionsId)
    {
        optionsId = null;

        if (!string.Equals(exportType, "ATFX", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        // The id goes through a local because a lambda cannot capture an out parameter. It is
        // copied to optionsId after Execute returns, and it stays null when no usable options were
        // given.
        string? localOptionsId = null;

        var result = _exceptionHandler.Execute(() =>
        {
            // Key matching ignores case. With no "advanced" key, FirstOrDefault yields a default
            // pair whose Value is null, so rawOptions is null.
            var rawOptions = customParameters?.FirstOrDefault(p => p.Key.Equals("advanced", StringComparison.OrdinalIgnoreCase)).Value?.ToString();
            var optionsJObject = CreateJObjectForOptions(rawOptions, ref localOptionsId);
            var exportObject = CreateJObjectForExportTypeAndOptions(exportType, optionsJObject);
            return exportObject;
        }, null, "ATFX export object building", new { ExportType = exportType, HasCustomParameters = !string.IsNullOrEmpty(customParameters?.FirstOrDefault(p => p.Key.Equals("advanced", StringComparison.OrdinalIgnoreCase)).Value?.ToString()) });

        optionsId = localOptionsId;
        return result;
    }

    private static JObject? CreateJObjectForOptions(string? rawOptions, ref string? optionsId)
    {
        var optionsJObject = !string.IsNullOrEmpty(rawOptions) ? TryParseRawOptions(rawOptions!) : null;
        if (optionsJObject == null)
        {
            return null;
        }
        var optionsAsString = optionsJObject.ToString();
        var bytes = System.Text.Encoding.UTF8.GetBytes(optionsAsString);
        // Padding is trimmed, so a 5-byte options text encodes to 8 characters ending in one "="
        // and gives a 7-character id. The id is taken before "advanced_options_id" is added, so it
        // covers only the caller's options.
        optionsId = Convert.ToBase64String(bytes, Base64FormattingOptions.None).TrimEnd('=');
        optionsJObject.Add("advanced_options_id", JToken.FromObject(optionsId!));

        return optionsJObject;
    }

    private static JObject? TryParseRawOptions(string rawOptions)
    {
        try
        {
            // Valid JSON that is not an object, such as an array or a number, also yields null
            // through the as cast.
            return JToken.Parse(rawOptions) as JObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static JObject CreateJObjectForExportTypeAndOptions(string exportType, JObject? options)
    {
        // The type is lowercased, so "ATFX" becomes "atfx". When options are null, the "advanced"
        // entry holds a JSON null.
        var toObject = new JObject
        {
            ["type"] = exportType.ToLowerInvariant(),
            ["advanced"] = options
        };

        return new JObject { ["to"] = new JArray { toObject } };
    }
}
