using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Plug-in view of whether the host already knows an item, plus its id when it does.
    /// </summary>
    public class ExistingItemInformation
    {
        /// <summary>
        /// Copies the host's exchange values one to one; a null argument throws here.
        /// </summary>
        internal ExistingItemInformation(ProviderViews.ExistingItemInformation providerViewInfo)
        {
            Existence = (ItemExistence)providerViewInfo.Existence;
            IdIfExists = providerViewInfo.IdIfExists;
        }

        /// <summary>
        /// ExistingItemInformation Ctor.
        /// </summary>
        /// <param name="existence">Existence.</param>
        /// <param name="idIfExists">IdIfExists.</param>
        public ExistingItemInformation(ItemExistence existence, string idIfExists)
        {
            Existence = existence;
            IdIfExists = idIfExists;
        }

        /// <summary>
        /// Indicates if the item is known.
        /// </summary>
        public ItemExistence Existence
        {
            get; set;
        }

        /// <summary>
        /// Gets the id of the item if it exists in ACC. Used as a long-term sync root if the item is known.
        /// </summary>
        public string IdIfExists
        {
            get; set;
        }

        /// <summary>
        /// Describes an <see cref="ExistingItemInformation"/>.
        /// </summary>
        public enum ItemExistence
        {
            Exists,
            DoesNotExist,
            /// <summary>
            /// Use when the provider cannot tell; IdIfExists is then not meant to be relied on.
            /// </summary>
            DoNotKnowIfItemExists
        }
    }
}
