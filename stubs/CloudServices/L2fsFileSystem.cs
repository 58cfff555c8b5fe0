// Stand-in for the cloud services: one L2FS file system (items, relationships, open uploads).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class L2fsFileSystem
    {
        public L2fsFileSystem(string collectionId, string id)
        {
            CollectionId = collectionId;
            Id = id;
            RootId = "root-" + Guid.NewGuid().ToString("N");
            Items[RootId] = new L2fsItem { Id = RootId, Type = "Folder", Name = string.Empty, Created = DateTimeOffset.UtcNow, Modified = DateTimeOffset.UtcNow };
        }

        public string CollectionId { get; }

        public string Id { get; }

        public string RootId { get; }

        public long Seq { get; set; }

        public Dictionary<string, L2fsItem> Items { get; } = new Dictionary<string, L2fsItem>();

        /// <summary>Relationship items as answered: id and properties (fromId, toId, type, ...).</summary>
        public List<JObject> Relationships { get; } = new List<JObject>();

        /// <summary>Upload id to the time the upload expires.</summary>
        public Dictionary<string, DateTimeOffset> Uploads { get; } = new Dictionary<string, DateTimeOffset>();
    }
}
