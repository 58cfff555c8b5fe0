/*
 * Top-level body of the drive-info call. The required "data" envelope wraps DriveInfoAttributes,
 * so callers reach the fields through Data.Attributes.
 */
using Autodesk.Extensions;
using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses
{
    internal class DriveInfoResponse
    {
        [JsonProperty("data", Required = Required.Always)]
        public TypedAttributes<DriveInfoAttributes> Data { get; }

        [JsonConstructor]
        public DriveInfoResponse(TypedAttributes<DriveInfoAttributes> data)
        {
            Check.IsNotNull(data, nameof(data));
            
            Data = data;
        }
    }
}
