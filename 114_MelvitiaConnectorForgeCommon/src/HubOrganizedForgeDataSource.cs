/*
 * Shows each hub as a top-level folder named after the hub and maps those organized paths back to
 * paths inside the hub. HubFilter keeps one hub per case-insensitive name and flags each kept hub
 * that had a namesake in a weak table. CreateItemForHub reads that flag to give the folder a
 * warning icon, an "InvalidReason" state entry and a tooltip, so a hub only shows as a duplicate
 * if that same object was flagged before its item is built. An organized item is resolved either
 * by matching its Id to a hub's WipId or by taking the hub name off the front of its path, and the
 * item is rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using DriveDataSource = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Melvitia.Common.Contracts;
using Melvitia.Connector.Forge.Common.Paths;
using Melvitia.Derivative;

namespace Melvitia.Connector.Forge.Common
{
    public class HubOrganizedForgeDataSource : ForgeDataSource
    {
        #region Properties

        /// <summary>
        /// Icon set on DataSource represented using an Autodesk.DesktopConnector.DataSources.API.Common.IconFile
        /// </summary>
        private readonly IconFile _hubIcon;
        /// <summary>
        /// Shown instead of _hubIcon for hubs flagged as having a duplicate name.
        /// </summary>
        private readonly IconFile _hubWarningIcon;

        /// <summary>
        /// Only the presence of a key matters; the values are empty placeholder objects. Keys are
        /// matched by object reference, so the flag belongs to one hub instance rather than to a
        /// name, and entries do not keep hubs alive.
        /// </summary>
        private readonly ConditionalWeakTable<IHubDetails, object> _hubDuplicates = new ConditionalWeakTable<IHubDetails, object>();
        #endregion
        #region Constructors

        public HubOrganizedForgeDataSource(ForgeConnectorConfiguration connectorConfiguration)
            : this(connectorConfiguration, new HubDataSourceFactory())
        { }

        internal HubOrganizedForgeDataSource(ForgeConnectorConfiguration connectorConfiguration, HubDataSourceFactory hubDataSourceFactory) :
                base(connectorConfiguration, hubDataSourceFactory)
        {
            // Both icons are loaded once, from the Resources folder next to the assembly.
            _hubIcon = IconFile.FromFile(System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, "Resources\\hub_blue.ico"));
            _hubWarningIcon = IconFile.FromFile(System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, "Resources\\Warning.ico"));
        }
        #endregion

        public IEnumerable<IHubDetails> HubFilter(IEnumerable<IHubDetails> hubs)
        {
            // Names are compared ignoring case, so "Acme" and "ACME" count as the same name.
            var hubsByName = new Dictionary<string, IHubDetails>(StringComparer.OrdinalIgnoreCase);
            foreach (var hub in hubs)
            {
                // The first hub seen with a name is kept and later ones are dropped. For example,
                // hubs "Acme", "ACME" and "Other" give back "Acme" and "Other", and "Acme" is
                // flagged.
                if (!hubsByName.TryGetValue(hub.Name, out var previousHubWithThisName))
                {
                    hubsByName.Add(hub.Name, hub);
                    continue;
                }

                Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging.Logger?.Log(LogType.Info, "Duplicate hub found: {HubName}", hub.Name);

                //mark the kept hub as invalid so we can add a message to it in tooltips
                MarkHubAsDuplicateName(previousHubWithThisName);
            }

            // Only kept hubs are flagged; the dropped hubs are not marked and do not appear in the
            // result.
            return hubsByName.Values;
        }

        #region overridden functions from base ForgeDataSource

        /// <summary>
        /// One read-only folder item per hub returned by GetHubs.
        /// </summary>
        protected override DriveDataSource.Item[] GetRootItems()
        {
            return GetHubs()
                .Select(CreateItemForHub)
                .ToArray();
        }

        /// <summary>
        /// This layout has no special folders, so this and the next two overrides report none.
        /// </summary>
        protected override bool IsSpecialFolder(DriveDataSource.Item item)
        {
            return false;
        }

        protected override DriveDataSource.Item GetSpecialFolder(RelativePath path)
        {
            //there are no special folders at the root of the file system
            return null;
        }

        protected override DriveDataSource.Item[] GetSpecialFolderContents(DriveDataSource.Item parentItem)
        {
            return Array.Empty<DriveDataSource.Item>();
        }

        protected override HubItem ConvertOrganizedItemToHubItem(DriveDataSource.Item organizedItemToConvert, CancellationToken cancellationToken)
        {
            // An Id that matches a hub's WipId is resolved first, before any path parsing.
            var hubService = ConvertOrganizedItemToHubItem_GetBaseHubItem(organizedItemToConvert);
            if (hubService != null)
            {
                return hubService;
            }

            //getting rid of this so we can get the remaining actual hub path
            var parsedPath = RemoveTopLevelFolderFromPath(organizedItemToConvert.RelativePath);
            // Null means the path could not be split into a top-level folder and the rest.
            if (parsedPath == null)
            {
                return null;
            }

            // The top-level folder is the organization prefix, which here is the hub name, so the
            // lookup is by name.
            var hub = GetHubDataSourceByName(parsedPath.TopLevelFolder);
            if (hub == null)
            {
                return null;
            }

            // The caller's item is changed in place, so from here on its path is relative to the
            // hub.
            organizedItemToConvert.RelativePath = parsedPath.RemainingPath;

            // An empty remaining path means the item is the hub folder itself, so it takes the Id
            // of the hub's root and is forced to be a folder.
            if (string.IsNullOrEmpty(parsedPath.RemainingPath))
            {
                //we are asking for the hub itself as a DriveDataSource.Item
                var r = hub.GetRoot();
                organizedItemToConvert.Id = r.Id;
                organizedItemToConvert.IsFolder = true;
            }

            return CreateHubItem(organizedItemToConvert, hub);
        }

        //This function should be overriden by children so they can control how their organized paths would be created
        protected override RelativePath ConvertHubPathToOrganizedPath(RelativePath hubPath, string organizationPrefix)
        {
            return AddPrefixToPath(hubPath, organizationPrefix);
        }

        private HubItem ConvertOrganizedItemToHubItem_GetBaseHubItem(DriveDataSource.Item organizedItemToConvert)
        {
            IHubDataSource hubDataSource = null;
            // This match works because CreateItemForHub uses the hub's WipId as the folder item's
            // Id.
            hubDataSource = GetHubDataSourceByWipId(organizedItemToConvert.Id);
            if (hubDataSource != null)
            {
                var item = hubDataSource.GetRoot();
                organizedItemToConvert.Id = item.Id;
                organizedItemToConvert.IsFolder = true;
                // An empty relative path points at the hub's root.
                organizedItemToConvert.RelativePath = new RelativePath("");
                return CreateHubItem(organizedItemToConvert, hubDataSource);
            }
            return null;
        }

        protected override string GetOrganizationPrefixForHub(IHubDetails hub)
        {
            // The hub name becomes the top-level folder, so two hubs with the same name could not
            // be told apart by path.
            return hub.Name;
        }

        
        protected override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths)
        {

            var parser = new HubOrganizedRelatedDataPathPrefixOverrideParser();
            return parser.ComputePathPrefixOverride(paths);
        }

        protected override FilePath GetOrCreateInventorProjectFile(ExecutionContext executionContext, HubItem hubItem)
        {
            string connectorName = Configuration.Name;
            //This is the project path for the top level project file
            var hub = hubItem.HubDatasource;
            // The project file is placed using the workspace root of the item's hub and the name
            // of that hub's root.
            var workspaceRoot = GetWorkspaceRootForHub(hub);
            var hubName = hub.GetRoot().Name;

            // The callback treats a file as present only when the lookup returns exactly one item;
            // null or any other count means absent.
            return Melvitia.Common.Utilities.General.InventorProjectFile.GetOrCreateHubOrganizedInventorProjectFile((FileRelativePath filePath) =>
            {
                var items = hub.GetItemsByPaths(executionContext, new RelativePath[] { filePath });
                return items != null && items.Length == 1;
            }, connectorName, workspaceRoot, hubName);
        }

        #endregion

        private DriveDataSource.Item CreateItemForHub(IHubDetails h)
        {
            var state = ItemFactory.GetHubItemState(h, null);

            var wipId = h.WipId;
            var name = h.Name;
            var icon = _hubIcon;
            var tooltip = string.Empty;

            //for ambiguously named hubs, just mark them as invalid and let them fail when someone tries to do something with them. This will let
            //the internal version of something resolve it accepting this user has multiple hubs with the same name, so they not need to change
            //the connectors configuration
            if (IsDuplicateNamedHub(h))
            {
                // Duplicate hubs are still listed, but they show the warning icon and carry the
                // reason in their state and tooltip.
                icon = _hubWarningIcon;

                //we need to have some cues in the invalid hub that they are in fact invalid
                var tooltipMessage = ItemFactory.GetDuplicateHubTooltip(h.Name);
                state.Add(new StringProperty("InvalidReason", tooltipMessage));
                tooltip = tooltipMessage;
            }

            // The item's Id is the hub's WipId and its path is just the hub name. Both timestamps
            // are the current time, and rename, delete, move and create are all turned off.
            return new DriveDataSource.Item(wipId, h.Name, new RelativePath(name), DateTime.Now, DateTime.Now, true)
            {
                CanRename = false,
                CanDelete = false,
                CanMove = false,
                CanCreate = false,
                IconFile = icon,
                State = state,
                ToolTip = tooltip
            };
        }

        private void MarkHubAsDuplicateName(IHubDetails hub)
        {
            // GetOrCreateValue adds an entry only if the hub has none yet, so marking the same hub
            // twice does nothing more.
            _hubDuplicates.GetOrCreateValue(hub);
        }

        private bool IsDuplicateNamedHub(IHubDetails hub)
        {
            // Found only if HubFilter marked this same hub object; another object with the same
            // name is not matched.
            return _hubDuplicates.TryGetValue(hub, out _);
        }
    }
}
