using System.Runtime.Serialization;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>A cloud item as the service describes it (the members the client reads).</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class Item
    {
        [DataMember]
        public ItemId? Id { get; set; }
    }
}
