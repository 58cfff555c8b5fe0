/*
 * Pairs a result code with an optional Item and a permanent id string, converted from the tip type
 * of the same name.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ItemWithPermanentId
    {
        public ItemWithPermanentId(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithPermanentId source)
        {
            // Source is dereferenced without a check. A missing Item becomes null instead of
            // reaching the Item constructor, which throws ArgumentNullException.
            ItemResult = source.ItemResult.ToEnum<Result>();
            Item = source.Item != null ? new Item(source.Item) : null;
            PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }
}
