/*
 * A mutable string key and value pair for the v3 contract; ToTip copies both into a new internal
 * vtip pair, passing nulls through.
 */
using System.Runtime.Serialization;

using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public class KeyValueProperty
{
    [DataMember]
    public string Key { get; set; }
    [DataMember]
    public string Value { get; set; }

    public vtip.KeyValueProperty ToTip() => new vtip.KeyValueProperty()
    {
        Key = Key,
        Value = Value
    };
}

}
