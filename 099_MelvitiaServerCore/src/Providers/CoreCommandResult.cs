/*
 * Describes the outcome of a command. It holds lists of created, updated and deleted items, a list
 * of folders whose contents need refreshing, a status, reload flags and a statistics object. Every
 * constructor funnels into the internal one. The provider-result constructor converts each add-in
 * Item to a CoreItem through CoreItemFactory. Merge folds another result into this one by
 * concatenating lists and OR-ing flags, and equality compares only some of the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Melvitia.Server.Core.Providers
{
    internal class CoreCommandResult
    {
        internal CoreCommandResult(IEnumerable<CoreItem> created, IEnumerable<CoreItem> updated, IEnumerable<CoreItem> deleted, IEnumerable<CoreItem> refreshFolderContents, bool refreshFolderContentsRecursively, AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status, bool fullReload)
        {
            Created = created;
            Updated = updated;
            Deleted = deleted;
            RefreshFolderContents = refreshFolderContents;
            RefreshFolderContentsRecursively = refreshFolderContentsRecursively;
            Status = status;
            FullReload = fullReload;
            // Statistics has no setter, so derived results fill this instance through
            // CoreCommandStatistics.Copy rather than replacing it.
            Statistics = new CoreCommandStatistics();
        }

        /// <summary>
        /// RefreshFolderContentsRecursively defaults to false in this overload.
        /// </summary>
        public CoreCommandResult(IEnumerable<CoreItem> created, IEnumerable<CoreItem> updated, IEnumerable<CoreItem> deleted, IEnumerable<CoreItem> refreshFolderContents, AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status, bool fullReload) : this(created, updated, deleted, refreshFolderContents, false, status, fullReload)
        {
        }

        /// <summary>
        /// Gives a Success result with four empty lists and FullReload false.
        /// </summary>
        public CoreCommandResult() : this(AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.Success)
        {
        }

        public CoreCommandResult(AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status, bool fullReload) : this(Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), status, fullReload)
        {
        }

        public CoreCommandResult(AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status) : this(status, false)
        {
        }

        /// <summary>
        /// The refresh list starts empty and the recursive flag false, because the provider result
        /// supplies neither of them.
        /// </summary>
        public CoreCommandResult(ICoreProvider provider, AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult providerResult) :
            this(
                ConvertToCoreItems(provider, providerResult.Created),
                ConvertToCoreItems(provider, providerResult.Updated),
                ConvertToCoreItems(provider, providerResult.Deleted),
                Enumerable.Empty<CoreItem>(),
                false,
                providerResult.Status,
                providerResult.FullReload)
        {
        }

        private static IEnumerable<CoreItem> ConvertToCoreItems(ICoreProvider provider, IEnumerable<AddInFramework.DataSourceProviders.HostViews.V1500.Item> items)
        {
            // A null list from the provider becomes an empty sequence, so the properties built
            // here are never null.
            if (items == null)
            {
                return Enumerable.Empty<CoreItem>();
            }

            // ToList runs the factory once per item, here at construction, instead of again on
            // every enumeration.
            return items.Select(i => CoreItemFactory.CreateCoreItem(provider, i)).ToList();
        }

        /// <summary>
        /// Status and Statistics are not merged, so this result keeps its own. mergeResults must
        /// not be null. For example, Created [a] merged with Created [b] gives [a, b], and
        /// duplicates are kept.
        /// </summary>
        public void Merge(CoreCommandResult mergeResults)
        {
            Created = Merge(Created, mergeResults.Created);
            Deleted = Merge(Deleted, mergeResults.Deleted);
            RefreshFolderContents = Merge(RefreshFolderContents, mergeResults.RefreshFolderContents);
            RefreshFolderContentsRecursively = RefreshFolderContentsRecursively || mergeResults.RefreshFolderContentsRecursively;
            Updated = Merge(Updated, mergeResults.Updated);
            FullReload = FullReload || mergeResults.FullReload;
        }

        /// <summary>
        /// Either input may be null and is then treated as empty. The result is always a new list,
        /// which detaches it from both sources.
        /// </summary>
        private static IEnumerable<CoreItem> Merge(IEnumerable<CoreItem> items1, IEnumerable<CoreItem> items2)
        {
            var result = new List<CoreItem>();
            if (items1 != null)
            {
                result.AddRange(items1);
            }

            if (items2 != null)
            {
                result.AddRange(items2);
            }

            return result;
        }

        public IEnumerable<CoreItem> Created { get; set; }

        public IEnumerable<CoreItem> Updated { get; set; }

        public IEnumerable<CoreItem> Deleted { get; set; }

        public IEnumerable<CoreItem> RefreshFolderContents { get; set; }

        public bool RefreshFolderContentsRecursively { get; set; }

        public AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus Status { get; set; }

        public bool FullReload { get; set; }

        public CoreCommandStatistics Statistics { get; }

        /// <summary>
        /// Created is compared element by element through CoreItem.Equals, which matches on Id and
        /// DataSourceId. Updated and Deleted use the collections' own Equals.
        /// RefreshFolderContents, the recursive flag and Statistics are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (!(obj is CoreCommandResult coreItem))
            {
                return false;
            }

            // Return true if the fields match:
            return Created.SequenceEqual(coreItem.Created)
                && Updated.Equals(coreItem.Updated)
                && Deleted.Equals(coreItem.Deleted)
                && Status == coreItem.Status
                && FullReload == coreItem.FullReload;
        }

        /// <summary>
        /// A null left operand gives true only when the right operand is also null. Otherwise the
        /// comparison goes to the instance Equals.
        /// </summary>
        public static bool operator ==(CoreCommandResult item1, CoreCommandResult item2)
        {
            if (item1 is null)
            {
                return Equals(item2, null);
            }
            return item1.Equals(item2);
        }
        public static bool operator !=(CoreCommandResult item1, CoreCommandResult item2) => !(item1 == item2);

        /// <summary>
        /// The hash is the sum of the three collections' own hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return Created.GetHashCode() + Updated.GetHashCode() + Deleted.GetHashCode();
        }
    }
}
