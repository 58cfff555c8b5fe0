/*
 * Wraps one per-item result from the vtip side, together with the full item and a permanent id
 * string, for the v2 contract. Its only constructor converts from vtip.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class ItemWithPermanentId
    {
        public ItemWithPermanentId(vtip.ItemWithPermanentId source)
        {
            // source must not be null, because it is dereferenced directly.
            this.ItemResult = source.ItemResult.ToEnum<Result>();
            // Checked here because the Item constructor throws ArgumentNullException on null.
            this.Item = source.Item != null ? new Item(source.Item) : null;
            this.PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }
}
