/*
 * Pairs a CoreItem with its LocalState so the two can be passed around together; both properties
 * can still be replaced after construction.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;

namespace Melvitia.Server.Core.Providers
{
    internal class CoreItemLocalState
    {
        public CoreItemLocalState(CoreItem item, LocalState localState)
        {
            Item = item;
            LocalState = localState;
        }

        public CoreItem Item { get; set; }
        public LocalState LocalState { get; set; }
    }
}
