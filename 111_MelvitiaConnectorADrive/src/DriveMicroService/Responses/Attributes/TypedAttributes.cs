/*
 * Generic envelope for one resource: a required type string, a required attributes payload of type
 * T and an optional id. Only type is null-checked in the constructor. The payload depends on the
 * Required.Always key check, and the id may stay null.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class TypedAttributes<T>
    {
        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; }
        
        [JsonProperty("attributes", Required = Required.Always)]
        public T Attributes { get; }
        
        /// <summary>
        /// Unlike the other properties it has a public setter and no Required setting, so it may be
        /// absent and changed after deserialization.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonConstructor]
        public TypedAttributes(string id, string type, T attributes)
        {
            Check.IsNotNull(type, nameof(type));
            Type = type;
            Id = id;
            Attributes = attributes;
        }
    }
}
