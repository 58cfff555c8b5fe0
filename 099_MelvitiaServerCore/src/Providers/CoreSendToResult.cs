/*
 * A command result that also carries a CopyFileOption. Every constructor sets CopyAllFiles, except
 * the one built from an existing result, which takes the option passed in and copies that result's
 * statistics.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Class to hold the required 'copy' options e.g. CopyAllFiles along with core command results.
    /// </summary>
    internal class CoreSendToResult : CoreCommandResult
    {
        /// <summary>
        /// Chains through the six-argument constructor, which first sets CopyAllFiles, and the body
        /// then overwrites it. The refresh list is passed as null, and the recursive refresh flag
        /// is not carried over from the source result.
        /// </summary>
        public CoreSendToResult(CoreCommandResult result, CopyFileOption copyOption)
            : this(
                result.Created,
                result.Updated,
                result.Deleted,
                null,
                result.Status,
                result.FullReload)
        {
            CopyOptions = copyOption;
            // Statistics cannot be reassigned, so the counters are copied value by value into this
            // result's own instance.
            Statistics.Copy(result.Statistics);
        }

        public CopyFileOption CopyOptions { get; set; }

        public CoreSendToResult(ICoreProvider provider, AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult providerResult)
            : base(provider, providerResult)
        {
            CopyOptions = CopyFileOption.CopyAllFiles;
        }

        public CoreSendToResult(IEnumerable<CoreItem> created, IEnumerable<CoreItem> updated, IEnumerable<CoreItem> deleted, IEnumerable<CoreItem> refreshFolderContents, AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status, bool fullReload)
            : base(created, updated, deleted, refreshFolderContents, status, fullReload)
        {
            CopyOptions = CopyFileOption.CopyAllFiles;
        }

        public CoreSendToResult(AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status)
            : base(status)
        {
            CopyOptions = CopyFileOption.CopyAllFiles;
        }

    }
}
