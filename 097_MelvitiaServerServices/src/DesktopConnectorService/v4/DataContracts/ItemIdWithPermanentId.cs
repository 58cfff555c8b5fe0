/*
 * Pairs a result code with an optional ItemId and a permanent id string, converted from the tip
 * type of the same name.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ItemIdWithPermanentId
    {
        public ItemIdWithPermanentId(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemIdWithPermanentId source)
        {
            // Source is dereferenced without a check. A missing ItemId becomes null instead of
            // reaching the ItemId constructor, which throws on null.
            ItemResult = source.ItemResult.ToEnum<Result>();
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }
}
