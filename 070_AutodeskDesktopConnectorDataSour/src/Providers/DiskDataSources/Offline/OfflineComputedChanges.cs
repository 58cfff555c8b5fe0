/*
 * Holds the result of an offline change computation: changed file paths, changed folder paths and
 * per-path errors. ToProviderViews turns the whole result into the V1400 provider-view type. The
 * constructor replaces any null argument with an empty list, so ToProviderViews can enumerate all
 * three sequences without checks.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using PvOfflineComputedChanges =
    Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    public class OfflineComputedChanges
    {
        public OfflineComputedChanges(IEnumerable<RelativePath> relativePaths,
                                      IEnumerable<RelativePath> relativeFoldersPaths,
                                      IEnumerable<OfflineComputedChangeError> exceptions)
        {
            // The sequences are stored as given, not copied, so a lazy sequence is only enumerated
            // later, when ToProviderViews runs.
            RelativePaths = relativePaths ?? new List<RelativePath>();
            RelativeFoldersPaths = relativeFoldersPaths ?? new List<RelativePath>();
            Exceptions = exceptions ?? new List<OfflineComputedChangeError>();
        }


        public OfflineComputedChanges() : this(null, null, null)
        {
        }


        public IEnumerable<RelativePath> RelativePaths { get; private set; }

        public IEnumerable<RelativePath> RelativeFoldersPaths { get; private set; }

        public IEnumerable<OfflineComputedChangeError> Exceptions { get; private set; }

        internal PvOfflineComputedChanges ToProviderViews()
        {
            // Each path is rebuilt from its Value, and each error converts itself through its own
            // ToProviderViews. ToArray materialises all three at once. Elements must be non-null,
            // since p.Value and e.ToProviderViews are read directly.
            return new PvOfflineComputedChanges(RelativePaths.Select(p => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath(p.Value)).ToArray(),
                                                RelativeFoldersPaths.Select(p => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath(p.Value)).ToArray(),
                                                Exceptions.Select(e => e.ToProviderViews()).ToArray());
        }
    }
}
