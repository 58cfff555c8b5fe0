using System.Runtime.Serialization;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>The item found at a local path, with the workspace it is in; no item for a path that is no cloud item.</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class ItemWithWorkspace
    {
        [DataMember]
        public Item? Item { get; set; }

        [DataMember]
        public string? WorkspacePath { get; set; }
    }
}
