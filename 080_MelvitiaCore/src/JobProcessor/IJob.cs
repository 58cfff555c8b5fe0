/*
 * Declares a unit of work identified by a unique Guid and a value id, reporting its family, type,
 * state and path. A job can be prepared, run with a cancellation token, queued or queued as
 * blocked with a BlockStatus, given error or fatal failure details, and archived into a historical
 * record. It also carries commands, an undo configuration, analytics, end-of-job messages and its
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	public interface IJob
	{
		Guid UniqueId { get; }
		JobValueId ValueId { get; }
		JobFamily Family { get; }
		JobType Type { get; }
		JobState State { get; }
		FileSystemPath Path { get; }
		bool ReadyToRun { get; }
		bool AllowsParallelExecution { get; }
		IReadOnlyCollection<IJobCommand> Commands { get; }
		IJobUndoConfiguration UndoConfiguration { get; }

		void PrepareToRun();
		Task RunAsync(CancellationToken cancellationToken);
		IHistoricalJob Archive();
		void Queue();
		void QueueBlocked(BlockStatus blockStatus);
		void Error(JobFailureDetails details);
		void Fatal(JobFailureDetails details);
		string GetTitle();
		string GetDescription();
		void AddOrUpdateCommand(IJobCommand command);
		void AddOrUpdateCommands(IEnumerable<IJobCommand> commands);
		IReadOnlyList<IJobCommand> GetOrderedCommands();
		JobAnalyticsData GetAnalytics(bool isStart);
		IEnumerable<IJobMessage> GetJobEndedMessages();ISubscription Subscription { get; }
	}
}
