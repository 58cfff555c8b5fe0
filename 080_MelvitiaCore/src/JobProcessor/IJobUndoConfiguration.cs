/*
 * Undoes a job asynchronously with a success flag and internally gathers batch undo data.
 */
using System.Threading.Tasks;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobUndoConfiguration
	{
		Task<bool> UndoAsync();
		internal void GatherBatchUndoData(IUndoBatchDataCollector undoBatchDataCollector);
	}
}
