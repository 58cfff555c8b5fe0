/*
 * One step of an item's path: an id and a display name, both required in the JSON and null-checked
 * on construction.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class ItemPath
    {
        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; }
        
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; }

        [JsonConstructor]
        public ItemPath(string id, string name)
        {
            Check.IsNotNull(id, nameof(id));
            Check.IsNotNull(name, nameof(name));

            Id = id;
            Name = name;
        }
    }
}
