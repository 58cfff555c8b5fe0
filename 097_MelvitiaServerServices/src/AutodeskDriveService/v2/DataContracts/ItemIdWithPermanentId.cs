/*
 * Wraps one per-item result from the vtip side, together with its item id and a permanent id
 * string, for return over the v2 contract. Its only constructor converts from vtip.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class ItemIdWithPermanentId
    {
        public ItemIdWithPermanentId(vtip.ItemIdWithPermanentId source)
        {
            // source must not be null, because it is dereferenced directly.
            this.ItemResult = source.ItemResult.ToEnum<Result>();
            // Checked here because the ItemId constructor throws ArgumentNullException on null.
            this.ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            this.PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }
}
