/*
 * Deserializes a lookup of items by id, mapping the "results" array to SyncItem entries.
 */
using System;
using System.Collections.Generic;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal sealed class RetrieveItemsByIdResponse
    {
        /// <summary>
        /// The results array is required. An empty array is accepted and yields no items.
        /// </summary>
        public RetrieveItemsByIdResponse(IEnumerable<SyncItem> items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        [System.Text.Json.Serialization.JsonPropertyName("results")]
        public IEnumerable<SyncItem> Items { get; }
    }
}
