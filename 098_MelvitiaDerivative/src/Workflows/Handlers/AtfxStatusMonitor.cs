/*
 * Polls the derivative manifest of a design until its ATFX output reaches a final state or a time
 * limit passes. Each round fetches the raw manifest and collects every "resource" node reachable
 * through "children" arrays. It parses those nodes into ManifestItem values and picks the ATFX
 * item that matches the options id produced by the export builder. A missing body, no matching
 * item or a non-final status leads to a wait of CheckProgressDelay and another poll. The exception
 * handler turns exceptions into Timeout or Failed results by their type instead of letting them
 * propagate.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http;
using Melvitia.Derivative.Constants;
using Melvitia.Derivative.Workflows.Interfaces;
using Melvitia.Derivative.Workflows.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Monitors the status of ATFX derivative translations.
/// </summary>
public sealed class AtfxStatusMonitor : IStatusMonitor
{
    private readonly IDerivativesClient _client;
    private readonly IDerivativeExceptionHandler _exceptionHandler;

    public AtfxStatusMonitor(IDerivativesClient client, IDerivativeExceptionHandler exceptionHandler)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _exceptionHandler = exceptionHandler ?? throw new ArgumentNullException(nameof(exceptionHandler));
    }

    public async Task<TranslationStatus> MonitorStatusAsync(string urn, string type, string? optionsId, CancellationToken cancellationToken)
    {
        // In the selector, cancellation matches the first case, and so does TaskCanceledException
        // because it derives from OperationCanceledException. Any exception not listed becomes
        // Failed with its own message.
        return await _exceptionHandler.ExecuteAsync(
            async () =>
            {
                // The deadline is checked only at the start of each round. The real wait can
                // therefore exceed TranslationTimeoutSeconds by up to one manifest request plus
                // one delay.
                var startTime = DateTimeOffset.UtcNow;
                var timeoutDuration = TimeSpan.FromSeconds(DerivativeConstants.TranslationTimeoutSeconds);

                // A cancellation seen here ends the loop with Timeout. A cancellation raised
                // inside GetManifestRaw or Task.Delay is mapped to Timeout by the selector
                // instead.
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (DateTimeOffset.UtcNow - startTime > timeoutDuration)
                    {
                        return TranslationStatus.Timeout;
                    }

                    var request = new GetManifestRequest { Urn = urn };
                    var response = await _client.GetManifestRaw(request, null, cancellationToken);

                    if (response?.Body == null)
                    {
                        await Task.Delay(DerivativeConstants.CheckProgressDelay, cancellationToken);
                        continue;
                    }

                    // A body that is not valid JSON makes JObject.Parse throw a JsonException
                    // subtype. The selector reports it as Failed with an invalid response format
                    // message.
                    var manifestItem = FindAtfxManifestItem(JObject.Parse(response.Body), optionsId);
                    // A null item or null status covers both an ATFX output not yet listed and a
                    // status value that is not a string.
                    if (manifestItem?.Status == null)
                    {
                        await Task.Delay(DerivativeConstants.CheckProgressDelay, cancellationToken);
                        continue;
                    }

                    // Only "success", "failed" and "timeout", in any case, end polling. Any other
                    // status, such as a progress state, is polled again after the delay.
                    if (manifestItem.Status.Equals("success", StringComparison.OrdinalIgnoreCase))
                    {
                        return TranslationStatus.Success(manifestItem);
                    }

                    if (manifestItem.Status.Equals("failed", StringComparison.OrdinalIgnoreCase))
                    {
                        return TranslationStatus.Failed($"Translation failed for URN: {urn}");
                    }

                    if (manifestItem.Status.Equals("timeout", StringComparison.OrdinalIgnoreCase))
                    {
                        return TranslationStatus.Timeout;
                    }

                    await Task.Delay(DerivativeConstants.CheckProgressDelay, cancellationToken);
                }

                return TranslationStatus.Timeout;
            },
            failureResultSelector: ex => ex switch
            {
                OperationCanceledException => TranslationStatus.Timeout,
                HttpResponseException httpEx => TranslationStatus.Failed($"Server error: {httpEx.Message}"),
                HttpRequestException httpEx => TranslationStatus.Failed($"Network error: {httpEx.Message}"),
                TimeoutException => TranslationStatus.Timeout,
                JsonException jsonEx => TranslationStatus.Failed($"Invalid response format: {jsonEx.Message}"),
                _ => TranslationStatus.Failed(ex.Message)
            },
            operationName: "ATFX status monitoring",
            context: new { urn, type, optionsId });
    }

    /// <summary>
    /// With no ATFX items the result is null, and exactly one item is returned whatever its options
    /// key. With several, a null or empty optionsId picks the first item without an options key;
    /// otherwise the first item whose key equals optionsId exactly is picked. For example, with
    /// items keyed "k1" and unkeyed, optionsId "k1" returns the first item and no optionsId returns
    /// the second. A null result sends the monitor back to polling.
    /// </summary>
    private static ManifestItem? FindAtfxManifestItem(JObject manifest, string? optionsId)
    {
        var atfxItemCandidates = new List<JObject>();
        // The walk starts at the manifest root and fills the list in document order, so "first"
        // below means first in the manifest.
        FindResources(manifest, ref atfxItemCandidates);

        var manifestItems = new List<ManifestItem>();
        foreach (var candidate in atfxItemCandidates)
        {
            var parsedItem = ParseManifestItem(candidate);
            // Role comparison ignores case, so "atfx" counts as well; resources with other roles
            // or no role are dropped.
            if (parsedItem != null && string.Equals(parsedItem.Role, "ATFX", StringComparison.OrdinalIgnoreCase))
            {
                manifestItems.Add(parsedItem);
            }
        }

        if (manifestItems.Count == 0)
        {
            return null;
        }

        if (manifestItems.Count == 1)
        {
            return manifestItems[0];
        }

        if (string.IsNullOrEmpty(optionsId))
        {
            // If multiple ATFX found but no optionsId to filter by, prefer one without optionsKey
            var defaultItem = manifestItems.FirstOrDefault(item => string.IsNullOrEmpty(item.OptionsKey));
            if (defaultItem != null)
            {
                return defaultItem;
            }
        }
        else
        {
            var optionsItem = manifestItems.FirstOrDefault(item => item.OptionsKey == optionsId);
            if (optionsItem != null)
            {
                return optionsItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Depth-first walk. A node whose "type" is "resource" (name and value compared ignoring case)
    /// is added and not searched further. Any other node is searched only through its "children"
    /// array, and array entries that are not objects are skipped.
    /// </summary>
    private static void FindResources(JObject? target, ref List<JObject> resources)
    {
        if (target == null)
        {
            return;
        }

        var isResourceType = false;
        JArray? childrenArray = null;

        foreach (var property in target.Properties())
        {
            if (property.Name.Equals("children", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.Array)
            {
                childrenArray = property.Value as JArray;
            }
            else if (property.Name.Equals("type", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String &&
                     string.Equals(property.Value.ToObject<string>(), "resource", StringComparison.OrdinalIgnoreCase))
            {
                isResourceType = true;
                // Stopping here is enough, because a resource node is added whole and its children
                // are never visited, so a "children" property after it need not be seen.
                break;
            }
        }

        if (isResourceType)
        {
            resources.Add(target);
            return;
        }

        // A node with neither a resource type nor a children array ends this branch of the walk
        // without adding anything.
        if (childrenArray != null && childrenArray.Any())
        {
            foreach (var child in childrenArray)
            {
                FindResources(child as JObject, ref resources);
            }
        }
    }

    /// <summary>
    /// Reads five properties by case-insensitive name and keeps only string values, so a numeric
    /// "progress" leaves progress null. If a name repeats in different case, the last one wins. Any
    /// non-null object yields an item, even one with every field null. "advanced_options_id", the
    /// property name the export builder writes into the options, becomes OptionsKey.
    /// </summary>
    private static ManifestItem? ParseManifestItem(JObject? jsonObject)
    {
        if (jsonObject == null)
        {
            return null;
        }

        string? status = null;
        string? progress = null;
        string? role = null;
        string? urn = null;
        string? optionsKey = null;

        foreach (var property in jsonObject.Properties())
        {
            if (property.Name.Equals("status", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String)
            {
                status = property.Value.ToObject<string>();
            }
            else if (property.Name.Equals("progress", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String)
            {
                progress = property.Value.ToObject<string>();
            }
            else if (property.Name.Equals("role", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String)
            {
                role = property.Value.ToObject<string>();
            }
            else if (property.Name.Equals("urn", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String)
            {
                urn = property.Value.ToObject<string>();
            }
            else if (property.Name.Equals("advanced_options_id", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.String)
            {
                optionsKey = property.Value.ToObject<string>();
            }
        }

        return new ManifestItem(status, progress, role, urn, optionsKey);
    }
}
