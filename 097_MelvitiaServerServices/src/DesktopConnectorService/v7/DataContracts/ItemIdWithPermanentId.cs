/*
 * Pairs a lookup result with an optional item id and a permanent id string. These are copied from
 * the internal vtip.ItemIdWithPermanentId after Check.IsNotNull on the source.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ItemIdWithPermanentId
    {
        public ItemIdWithPermanentId(vtip.ItemIdWithPermanentId source)
        {
            Check.IsNotNull(source, "source");

            this.ItemResult = source.ItemResult;
            // A missing id stays null here instead of reaching the ItemId constructor, which
            // throws on null, so ItemId may be null on the wire.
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
