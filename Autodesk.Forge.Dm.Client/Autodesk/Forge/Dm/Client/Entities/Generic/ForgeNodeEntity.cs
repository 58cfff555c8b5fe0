using System;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    /// <summary>
    /// An entity with who made it and when it was made and last changed.
    /// </summary>
    public class ForgeNodeEntity : ForgeEntity
    {
        [JsonProperty("createUserId")]
        public string CreateUserId { get; set; } = "";

        [JsonProperty("createUserName")]
        public string? CreateUserName { get; set; }

        [JsonProperty("createTime")]
        public DateTimeOffset CreateTime { get; set; }

        [JsonProperty("lastModifiedTime")]
        public DateTimeOffset LastModifiedTime { get; set; }
    }
}
