/*
 * A sync result that adds two path lists to the command result: paths with broken references and
 * paths with non-addressable items. Both lists start empty and grow only through the two Add
 * methods. The constructor that takes an existing result copies its items, status, FullReload and
 * statistics, but leaves these path lists empty even when the source is itself a CoreSyncResult.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Providers
{
    internal class CoreSyncResult : CoreCommandResult
    {
        private readonly List<RelativePath> _relativePathsWithBrokenReferences = new List<RelativePath>();
        private readonly List<RelativePath> _relativePathsWithNonAddressableItems = new List<RelativePath>();

        /// <summary>
        /// Returns the backing list itself, so callers see paths added later.
        /// </summary>
        public IEnumerable<RelativePath> RelativePathsWithBrokenReferences
        {
            get
            {
                return _relativePathsWithBrokenReferences;
            }
        }

        public IEnumerable<RelativePath> RelativePathsWithNonAddressableItems
        {
            get
            {
                return _relativePathsWithNonAddressableItems;
            }
        }

        /// <summary>
        /// The refresh list is passed as null, and the recursive refresh flag is not taken from the
        /// source result.
        /// </summary>
        public CoreSyncResult(CoreCommandResult result)
            : this(
                result.Created,
                result.Updated,
                result.Deleted,
                null,
                result.Status,
                result.FullReload)
        {
            Statistics.Copy(result.Statistics);
        }

        public CoreSyncResult(ICoreProvider provider, AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult providerResult)
            : base(provider, providerResult)
        {
        }

        public CoreSyncResult(IEnumerable<CoreItem> created, IEnumerable<CoreItem> updated, IEnumerable<CoreItem> deleted, IEnumerable<CoreItem> refreshFolderContents, AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status, bool fullReload)
            : base(created, updated, deleted, refreshFolderContents, status, fullReload)
        {
        }

        public void AddRelativePathWithNonAddressableItems(RelativePath relativePath)
        {
            // No duplicate or null check is made, so each call appends exactly one entry.
            _relativePathsWithNonAddressableItems.Add(relativePath);
        }

        public void AddRelativePathWithBrokenReference(RelativePath relativePath)
        {
            _relativePathsWithBrokenReferences.Add(relativePath);
        }
    }
}
