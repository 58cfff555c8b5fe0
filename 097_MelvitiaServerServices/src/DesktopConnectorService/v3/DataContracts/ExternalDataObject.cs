using System.Runtime.Serialization;

using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ExternalDataObject
{
    /// <summary>
    /// The source file name
    /// </summary>
    [DataMember]
    public string FileName { get; set; }

    /// <summary>
    /// The decorated data to be stored in the file as specified by sourceName
    /// </summary>
    [DataMember]
    public string Data { get; set; }

    /// <summary>
    /// A plain field copy; null values pass through unchanged.
    /// </summary>
    public vtip.ExternalDataObject ToTip() => new vtip.ExternalDataObject()
    {
        FileName = FileName,
        Data = Data,
    };
}

}
