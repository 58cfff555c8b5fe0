using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Sorts items into the root item, special folders and the items of each Hub.
    /// </summary>
    public class ItemOrganizer
    {
        /// <summary>
        /// The root item, if any.
        /// </summary>
        public Item RootItem { get; set; }

        /// <summary>
        /// True if there is a Hub root item, the root item or any special folder.
        /// </summary>
        public bool ContainsRootedOrOrganizationFolders
        {
            // Short-circuits in this order, so the Hub root scan only runs when no root item was
            // set and no special folder exists.
            get { return ContainsHubRootItem || ContainsRootItem || ContainsSpecialFolders; }
        }

        /// <summary>
        /// True if there is any special folder.
        /// </summary>
        public bool ContainsSpecialFolders
        {
            get { return SpecialFolders.Any(); }
        }

        /// <summary>
        /// True if the root item is set.
        /// </summary>
        public bool ContainsRootItem
        {
            // ReferenceEquals avoids any overloaded equality on Item, so this is a plain null
            // check.
            get { return !ReferenceEquals(RootItem, null); }
        }

        /// <summary>
        /// True if any Hub item has an empty relative path.
        /// </summary>
        public bool ContainsHubRootItem
        {
            get { return GetHubRootItems().Any(); }
        }

        private IEnumerable<Item> GetHubRootItems()
        {
            // A Hub root item is any Hub item whose relative path is null or empty, whichever Hub
            // it came from.
            return HubItemsByOrganizationPrefix.Values
                .SelectMany(v => v)
                .Where(i => string.IsNullOrEmpty((string)i.RelativePath));
        }

        /// <summary>
        /// Gets the items of every known Hub Datasource.
        /// </summary>
        /// <returns>One entry per Hub Datasource; Hubs without items get an empty array.</returns>
        public List<HubItems> GetHubItems()
        {
            List<HubItems> hubItemsList = new List<HubItems>();
            // Only Hubs registered in HubDatasourcesByOrganizationPrefix are returned; items
            // stored under a prefix with no datasource are left out.
            foreach (IHubDataSource hubDatasource in HubDatasourcesByOrganizationPrefix.Values)
            {
                HubItems hubItems = new HubItems();
                hubItems.HubDatasource = hubDatasource;
                string organizationPrefix = hubDatasource.OrganizationPrefix;
                List<Item> items = null;
                // A missing key and a null list are treated the same way, so callers never get a
                // null Items array.
                if (HubItemsByOrganizationPrefix.TryGetValue(organizationPrefix, out items) && items != null)
                {
                    // Copies the list, so later changes to the organizer's lists do not show up in
                    // the returned arrays.
                    hubItems.Items = items.ToArray();
                }
                else
                {
                    hubItems.Items = new Item[0];
                }
                hubItemsList.Add(hubItems);
            }
            return hubItemsList;
        }

        /// <summary>
        /// Special folders.
        /// </summary>
        public HashSet<Item> SpecialFolders { get; private set; } = new HashSet<Item>();

        /// <summary>
        /// Hub Datasources keyed by their organization prefix.
        /// </summary>
        public Dictionary<string, IHubDataSource> HubDatasourcesByOrganizationPrefix { get; private set; } = new Dictionary<string, IHubDataSource>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Hub items keyed by the organization prefix of their Hub.
        /// </summary>
        public Dictionary<string, List<Item>> HubItemsByOrganizationPrefix { get; private set; } = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
    }
}
