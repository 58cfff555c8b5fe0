/*
 * Pairs a lookup result with an optional item and its permanent id. These are copied from the
 * internal vtip.ItemWithPermanentId after Check.IsNotNull on the source.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ItemWithPermanentId
    {
        public ItemWithPermanentId(vtip.ItemWithPermanentId source)
        {
            Check.IsNotNull(source, "source");

            this.ItemResult = source.ItemResult;
            // A missing item is kept as null rather than passed to the Item constructor, which
            // throws ArgumentNullException on null.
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
