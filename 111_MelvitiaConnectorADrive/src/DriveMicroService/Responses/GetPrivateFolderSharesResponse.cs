/*
 * Top-level body of the private-folder shares call. "data" is a required array of envelopes, each
 * wrapping ItemInfoAttributes. An empty array is valid and means no shared items.
 */
using Autodesk.Extensions;
using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses
{
    internal class GetPrivateFolderSharesResponse
    {
        [JsonConstructor]
        public GetPrivateFolderSharesResponse(TypedAttributes<ItemInfoAttributes>[] data)
        {
            Check.IsNotNull(data, nameof(data));

            Data = data;
        }

        [JsonProperty("data", Required = Required.Always)]
        public TypedAttributes<ItemInfoAttributes>[] Data { get; }
    }
}
