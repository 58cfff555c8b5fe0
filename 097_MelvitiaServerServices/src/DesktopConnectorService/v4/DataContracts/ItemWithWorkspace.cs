/*
 * Pairs a result code with an optional Item and the path of its workspace, converted from the tip
 * type of the same name.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ItemWithWorkspace
    {
        public ItemWithWorkspace(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithWorkspace source)
        {
            // Source is dereferenced without a check. A missing Item becomes null instead of
            // reaching the Item constructor, which throws ArgumentNullException.
            ItemResult = source.ItemResult.ToEnum<Result>();
            Item = source.Item != null ? new Item(source.Item) : null;
            WorkspacePath = source.WorkspacePath;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string WorkspacePath { get; internal set; }
    }
}
