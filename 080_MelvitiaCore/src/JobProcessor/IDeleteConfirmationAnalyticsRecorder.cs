/*
 * Logs analytics for a response to a delete-confirmation incident, with its delete job count.
 */
using Melvitia.Core.AttentionManager;

namespace Melvitia.Core.JobProcessor
{
	public interface IDeleteConfirmationAnalyticsRecorder
	{
		void LogResponseAnalytics(IAttentionIncident incident, string response, int deleteJobCount);
	}
}
