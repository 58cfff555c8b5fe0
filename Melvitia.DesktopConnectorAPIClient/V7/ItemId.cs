using System.Runtime.Serialization;
using Autodesk.DesktopConnector.API.Contracts;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>An item's identity as the service hands it out (opaque data, sent back unchanged).</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class ItemId : IItemId
    {
        public ItemId(string data)
        {
            Data = data;
        }

        [DataMember]
        public string Data { get; private set; }
    }
}
