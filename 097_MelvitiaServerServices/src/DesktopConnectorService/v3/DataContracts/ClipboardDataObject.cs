/*
 * Carries a clipboard payload, a list of public file paths plus one private data string, between
 * the v3 service contract and the internal vtip model.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ClipboardDataObject
{
    public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
    {
        PublicFilePaths = publicFilePaths;
        PrivateData = privateData;
    }
    [DataMember]
    public IList<string> PublicFilePaths { get; private set; }
    [DataMember]
    public string PrivateData { get; private set; }

    /// <summary>
    /// Passes both values to the vtip constructor as they are, so null values pass through as null.
    /// </summary>
    public vtip.ClipboardDataObject ToTip() =>
        new vtip.ClipboardDataObject(PublicFilePaths, PrivateData);
}

}
