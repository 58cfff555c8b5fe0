/*
 * Deserializes one page of relationships: a pagination block and a "results" array, which maps to
 * Items.
 */
using System;
using System.Collections.Generic;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal sealed class GetRelationshipsResponse
    {
        /// <summary>
        /// Both parts are required. A page with no relationships must still carry an empty results
        /// array, or the constructor throws.
        /// </summary>
        public GetRelationshipsResponse(PaginationWithoutTotal pagination, IEnumerable<RelationshipItem> items)
        {
            Pagination = pagination ?? throw new ArgumentNullException(nameof(pagination));
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public PaginationWithoutTotal Pagination { get; }

        [System.Text.Json.Serialization.JsonPropertyName("results")]
        public IEnumerable<RelationshipItem> Items { get; }
    }
}
