using Autodesk.Extensions;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Utils;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// An <see cref="Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item"/> on its own is not complete.
    /// A complete item also requires a data source id.
    /// The <see cref="CoreItem"/> provides that extra bit of information required to utilize an <see cref="Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item"/> within the data manager framework.
    /// </summary>
    [DebuggerDisplay("RelativePath: {RelativePath.Value}")]
    [DataContract]
    public sealed class CoreItem
    {

        /// <summary>
        /// DataSourceId determines which data source this item belongs to.
        /// </summary>
        [DataMember(Name = "DataSourceId")]
        readonly Guid _dataSourceId;

        /// <summary>
        /// DataSourceName is the name of the data source that an item belongs to.
        /// </summary>
        [DataMember(Name = "DataSourceName")]
        readonly string _dataSourceName;

        /// <summary>
        /// calls a provider directly.
        /// </summary>
        [DataMember]
        public Item ProviderItem { get; set; }

        /// <summary>
        /// Workspace Item is from the MelvitiaFutureWorkspaceProvider.
        /// </summary>
        [DataMember]
        public Item WorkspaceItem { get; set; }

        internal int? OpeningProcessId { get; set; }

        internal System.Collections.Generic.IEnumerable<byte> IdListAbsoluteBytes { get; set; }

        /// <summary>
        /// The DataSourceId property holds the id of the data source that this item is contained within.
        /// </summary>
        public Guid DataSourceId { get { return _dataSourceId; } }

        public bool IsPathTooLong { get; }
        /// <summary>
        /// A path too long for the workspace blocks download even when the item allows it.
        /// </summary>
        public bool IsDownloadable => !IsPathTooLong && MainItem.IsDownloadable;

        /// <summary>
        /// The provider item wins whenever it is not null; the workspace item is used only when the
        /// provider item is null.
        /// </summary>
        public Item MainItem
        {
            get
            {
                if (ProviderItem.IsNull)
                {
                    return WorkspaceItem;
                }
                if (WorkspaceItem.IsNull)
                {
                    return ProviderItem;
                }
                return ProviderItem;
            }
            // Writes to whichever side the getter would read, keeping get and set on the same
            // item.
            private set
            {
                if (ProviderItem.IsNull)
                {
                    WorkspaceItem = value;
                    return;
                }
                if (WorkspaceItem.IsNull)
                {
                    ProviderItem = value;
                    return;
                }
                ProviderItem = value;
            }
        }

        public string Id => MainItem.Id;

        public string Name => MainItem.Name;

        public string ToolTip => MainItem.ToolTip;

        public bool CanCreate => MainItem.CanCreate;

        public bool CanDelete => MainItem.CanDelete;

        public bool CanMove => MainItem.CanMove;

        public bool CanRename => MainItem.CanRename;

        public bool IsContainer => MainItem.IsContainer;

        public bool IsAddressable => MainItem.IsAddressable;

        public RelativePath RelativePath => MainItem.RelativePath;

        public KeyValuePair[] Properties => MainItem.Properties;

        public KeyValuePair[] State => MainItem.State;

        /// <summary>
        /// DataSourceName is the name of the data source that an item belongs to.
        /// </summary>
        public string DataSourceName { get { return _dataSourceName; } }

        internal CoreItem()
        {
            
        }

        /// <summary>
        /// NullCheck runs before the chained constructor dereferences originalItem, so null raises
        /// ArgumentNullException rather than NullReferenceException.
        /// </summary>
        internal CoreItem(CoreItem originalItem, Guid dataSourceId, string dataSourceName, string workspaceLocation): this(NullCheck(originalItem, "originalItem").ProviderItem, dataSourceId, dataSourceName, workspaceLocation)
        {
            if (originalItem == null)
            {
                throw new ArgumentNullException("originalItem");
            }
            IdListAbsoluteBytes = originalItem.IdListAbsoluteBytes;
            OpeningProcessId = originalItem.OpeningProcessId;
            WorkspaceItem = originalItem.WorkspaceItem;
        }

        internal CoreItem(Item providerItem, Guid dataSourceId, string dataSourceName, string workspaceLocation)
        {
            ProviderItem = providerItem;
            // A null provider item skips path validation; the long-path check then relies on the
            // workspace item set later, which is still unset here.
            if (!providerItem.IsNull && !Autodesk.Common.IO.Directory.IsValidRelativePath(providerItem.RelativePath))
            {
                throw new RelativePathException(String.Format(CultureInfo.CurrentCulture, "Relative path ({0}) is invalid.", providerItem.RelativePath));
            }

            _dataSourceId = dataSourceId;
            _dataSourceName = dataSourceName;
            // Needs ProviderItem set first, because MainItem reads it.
            IsPathTooLong = CheckForAndHandleLongPath(workspaceLocation);

        }

        /// <summary>
        /// Only for downloadable items with a workspace root: marks a too-long path with an issue
        /// icon and tooltip and returns true.
        /// </summary>
        private bool CheckForAndHandleLongPath(string workspaceLocation)
        {
            var item = MainItem;
            if (!item.IsDownloadable)
            {
                return false;
            }

            if (string.IsNullOrEmpty(workspaceLocation))
            {
                return false;
            }
            
            // Example: root "C:\W" and path "a\b.dwg" give "C:\W\a\b.dwg", which is what gets
            // measured.
            var filePath = System.IO.Path.Combine(workspaceLocation, RelativePath);
            if (!CoreProvider.IsPathTooLong(filePath))
            {
                return false;
            }

            var iconPath = item.IsContainer ? ResourceUtil.FolderWithIssueIconPath() : ResourceUtil.FileWithIssueIconPath();
            item.IconFile = new AddInFramework.DataSourceProviders.HostViews.V1500.IconFile(iconPath, null);
            item.ToolTip = ResourceUtil.GetPathTooLongToolTip(filePath);
            MainItem = item;

            return true;
        }

        /// <summary>
        /// Tests whether items are considered equals. They are equal if they have the same id and data source id.
        /// </summary>
        /// <param name="obj">Core Item to compare</param>
        /// <returns>True if the objects are considered equal otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (!(obj is CoreItem coreItem))
            {
                return false;
            }

            // Id comparison is exact and ordinal-like under invariant culture, and the data source
            // must match too.
            return coreItem.Id.Equals(MainItem.Id, StringComparison.InvariantCulture) && coreItem.DataSourceId.Equals(DataSourceId);
        }

        /// <summary>
        /// Mostly to shut the compiler up.
        /// Don't really want to put in the effort to correctly implement this as the Item can basically be any string.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashing uses only the Id, which is consistent with Equals because equal items share
            // an Id.
            return MainItem.Id.GetHashCode();
        }


        static T NullCheck<T>(T t, string argumentName) where T : class
        {
            if (t == null)
                throw new ArgumentNullException(argumentName);

            return t;
        }
    }
}
