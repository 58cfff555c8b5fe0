using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// An item paired with the reference id it resolves.
    /// </summary>
    public class ReferencedItem
    {
        internal ReferencedItem(ProviderViews.ReferencedItem providerView)
        {
            // A new Item is built from the host view, so State and Properties may come out null
            // here.
            Item = new Item(providerView.Item);
            ReferenceId = providerView.ReferenceId;
            HasPathChanged = providerView.HasPathChanged;
        }

        /// <summary>
        /// ReferencedItem Ctor.
        /// </summary>
        public ReferencedItem(Item item, string referenceId, bool hasPathChanged)
        {
            Item = item;
            ReferenceId = referenceId;
            HasPathChanged = hasPathChanged;
        }

        /// <summary>
        /// Gets or sets the Item to be included.
        /// </summary>
        public Item Item { get; set; }

        /// <summary>
        /// The Reference Id that the item resolves.
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// Indicate if the path of the reference item has changed, and that the path needs to be adjusted.
        /// </summary>
        public bool HasPathChanged { get; set; }
    }
}
