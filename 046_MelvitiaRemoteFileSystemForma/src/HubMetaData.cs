using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// This type represents serialized data for any hub node. For now we don't need any actual data,
    /// but we have to serialize something, so we just serialize an instance of this empty type.
    /// </summary>
    internal class HubMetaData
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public HubMetaData() { }
    }
}
