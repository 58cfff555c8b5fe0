using Newtonsoft.Json;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// An object that represents a GroupedPermanentId.
    /// A GroupedPermanentId uniquely represents a <see cref="Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item"/>
    /// and the parts that make it up.
    /// A serialized <see cref="GroupedPermanentId"/> object is used instead of the Vault's PermanentId.
    /// </summary>
    public class GroupedPermanentId
    {
        /// <summary>
        /// Id of the Provider of the Vault (ex: WIPDM).
        /// Equal to the <see cref="Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item"/> PermanentProviderId.
        /// </summary>
        public string ProviderId { get; set; }

        /// <summary>
        /// Version Urn of the item.
        /// </summary>
        public string VersionUrn { get; set; }

        /// <summary>
        /// Lineage Urn of the item.
        /// </summary>
        public string LineageUrn { get; set; }

        /// <summary>
        /// Create a serialized <see cref="GroupedPermanentId"/> from its parts.
        /// </summary>
        /// <param name="versionUrn">Urn for the Version of the item at that point in time.</param>
        /// <param name="lineageUrn">Urn for the Lineage of the item.</param>
        /// <param name="permanentProviderId">Id of the Provider of the Vault (ex: WIPDM).</param>
        /// <returns>Serialized GroupedPermanentId (this class).</returns>
        public static string Serialize(string versionUrn, string lineageUrn, string permanentProviderId)
        {
            // Property names become the JSON keys, so renaming ProviderId, VersionUrn or
            // LineageUrn breaks Deserialize on identifiers already stored.
            return JsonConvert.SerializeObject(new GroupedPermanentId()
            {
                ProviderId = permanentProviderId,
                VersionUrn = versionUrn,
                LineageUrn = lineageUrn,
            });
        }

        /// <summary>
        /// Deserializes a serialized <see cref="GroupedPermanentId"/>.
        /// </summary>
        /// <param name="groupedPermanentId">Serialized <see cref="GroupedPermanentId"/> object to deserialize.</param>
        /// <returns><see cref="GroupedPermanentId"/> containing the provider, version, and lineage information from the serialized version.</returns>
        public static GroupedPermanentId Deserialize(string groupedPermanentId)
        {
            // Returns null for a null or empty input and throws on text that is not JSON, so
            // callers must handle both outcomes.
            return JsonConvert.DeserializeObject<GroupedPermanentId>(groupedPermanentId);
        }
    }
}
