using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Troubleshooting
{
    /// <summary>Computes the troubleshooting categories of one kind for a project.</summary>
    public interface ITroubleshootingSource
    {
        Task<IEnumerable<ITroubleshootingCategory>> ComputeIncidentsAsync(ISubscription projectSubscription, CancellationToken cancellationToken);
    }
}
