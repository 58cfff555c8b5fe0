/*
 * Undoes a batch of jobs asynchronously, reporting the outcome as a bool.
 */
using Melvitia.Core.JobProcessor;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface IUndoBatchHandler
    {
        Task<bool> ExecuteBatchUndoAsync(IEnumerable<IJob> jobs);
    }
}
