/*
 * Pairs an item id with its local state; both can be changed after construction.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public sealed class ItemLocalState
    {
        public ItemLocalState(ItemId itemId, LocalState localState)
        {
            this.ItemId = itemId;
            this.LocalState = localState;
        }

        public ItemId ItemId { get; set; }

        public LocalState LocalState { get; set; }
    }
}
