/*
 * JSON:API comment resource: text and creation time in attributes, self links, and relationships
 * to the item, parent, author, version and replies. Equality comes from the base Type-and-Id
 * check.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class Comment : ApiResource<CommentAttributes, SelfLinks, CommentRelationships, JObject>, IEquatable<Comment>
    {
        /// <summary>
        /// Typed IEquatable&lt;Comment&gt; entry point that defers to the base comparison of Type
        /// and Id.
        /// </summary>
        public bool Equals(Comment other)
        {
            return base.Equals(other);
        }
    }

    public class CommentAttributes
    {
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// Kept as the raw string; no date parsing happens here.
        /// </summary>
        [JsonProperty("created")]
        public string Created { get; set; }
    }

    public class CommentRelationships
    {
        [JsonProperty("item")]
        public ToOneRelationship Item { get; set; }

        [JsonProperty("parent")]
        public ToOneRelationship Parent { get; set; }

        [JsonProperty("createdBy")]
        public ToOneRelationship CreatedBy { get; set; }

        [JsonProperty("version")]
        public ToOneRelationship Version { get; set; }

        [JsonProperty("replies")]
        public ToManyRelationship Replies { get; set; }
    }
}
