using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>
    /// The part every permanent id has: the hub (account) and the project, both without the "b."
    /// prefix of the data-management service.
    /// </summary>
    public abstract class BasePermanentId
    {
        private const string BimPrefix = "b.";

        [JsonProperty("accountId")]
        public string? AccountId { get; set; }

        [JsonProperty("projectId")]
        public string? ProjectId { get; set; }

        /// <summary>The hub id as the data-management service names it ("b." + account id).</summary>
        [JsonIgnore]
        public string? BimAccountId => WithBimPrefix(AccountId);

        /// <summary>The project id as the data-management service names it ("b." + project id).</summary>
        [JsonIgnore]
        public string? BimProjectId => WithBimPrefix(ProjectId);

        private static string? WithBimPrefix(string? id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            return id!.StartsWith(BimPrefix, System.StringComparison.Ordinal) ? id : BimPrefix + id;
        }
    }
}
