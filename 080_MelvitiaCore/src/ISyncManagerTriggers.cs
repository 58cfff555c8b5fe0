/*
 * Requests work from the sync manager: a refresh of jobs, flagged as local activity by default, or
 * a remote sync of one subscription path.
 */
using Autodesk.Common.IO;
using System.Runtime.CompilerServices;

namespace Melvitia.Core
{
    public interface ISyncManagerTriggers
    {
        void TriggerRefreshJobs(bool fromLocalActivity = true);
        void TriggerRemoteSync(IFolderRelativePath subscriptionPath);
    }
}
