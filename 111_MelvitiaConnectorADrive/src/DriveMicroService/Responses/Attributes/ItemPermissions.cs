/*
 * Holds an item's effective and explicit permission sets, each read by FlagConverter from a JSON
 * array of names into the Permissions flags enum. Neither key is required, so a missing key gives
 * the enum's zero value, and so does a non-array value.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class ItemPermissions
    {
        [JsonProperty("effective")]
        [JsonConverter(typeof(FlagConverter))]
        public Permissions EffectivePermissions { get; }
        
        [JsonProperty("explicit")]
        [JsonConverter(typeof(FlagConverter))]
        public Permissions ExplicitPermissions { get; }
        
        [JsonConstructor]
        public ItemPermissions(Permissions effectivePermissions, Permissions explicitPermissions)
        {
            // The argument is a Permissions value passed in by Json.NET, which still supplies the
            // enum's default when the key is absent.
            Check.IsNotNull(effectivePermissions, nameof(explicitPermissions));
            Check.IsNotNull(explicitPermissions, nameof(explicitPermissions));

            EffectivePermissions = effectivePermissions;
            ExplicitPermissions = explicitPermissions;
        }

    }
}
