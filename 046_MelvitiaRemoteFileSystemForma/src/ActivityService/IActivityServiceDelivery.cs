/*
 * Makes one delivery try for a lineage and project, reporting success as a bool, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    internal interface IActivityServiceDelivery
    {
        Task<bool> TryDeliverAsync(string lineageUrn, string projectId, CancellationToken ct);
    }
}
