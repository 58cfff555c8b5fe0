using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.Common
{
    /// <summary>
    /// A request body of the form {"urns": ...}.
    /// </summary>
    public sealed class UrnsPayload<T>
    {
        public UrnsPayload(T urns)
        {
            Urns = urns;
        }

        [JsonPropertyName("urns")]
        public T Urns { get; }
    }
}
