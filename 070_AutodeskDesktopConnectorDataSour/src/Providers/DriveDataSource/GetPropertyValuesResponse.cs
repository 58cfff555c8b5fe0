using System.Collections.Generic;
using System.Linq;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a request for getting a collection of <see cref="PropertyValue"/> for the requested items.
    /// </summary>
    public class GetPropertyValuesResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPropertyValuesResponse"/> class.
        /// </summary>
        /// <param name="itemProperties">A collection of requested property values.</param>
        public GetPropertyValuesResponse(IEnumerable<PropertyValue> itemProperties)
        {
            ItemProperties = itemProperties;
        }

        /// <summary>
        /// The collection of requested property values.
        /// </summary>
        public IEnumerable<PropertyValue> ItemProperties { get; }

        /// <summary>
        /// Maps members to AddInFramework.
        /// </summary>
        internal ProviderViews.GetPropertyResponse ToProviderViews()
        {
            // A null collection is passed on as a null array rather than an empty one, so the host
            // sees no values instead of zero values.
            return new ProviderViews.GetPropertyResponse(ItemProperties?.ToProviderViews().ToArray());
        }
    }
}
