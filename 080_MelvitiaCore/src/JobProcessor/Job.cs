/*
 * Base class for processor jobs. It holds identity, state, commands and dependencies, while
 * subclasses supply the titles, descriptions and the actual work in RunJobWorkAsync. The usual
 * path is Created, then Queued via Queue or QueueBlocked, then Running via PrepareToRun, then
 * Complete via RunAsync, then Archived via Archive. Archive instead returns null once SkipArchival
 * has been called. Error and Fatal can be set from any state. An Error state makes Queue and
 * QueueBlocked throw and makes RunAsync skip the work. Dependencies are read through a delegate on
 * every access, so readiness always reflects the dependencies' current states.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.SubscriptionManager;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    abstract class Job : IJobInternal
    {
        /// <summary>
        /// Once SkipArchival sets this flag, Archive returns null and leaves the state unchanged.
        /// Nothing here resets it.
        /// </summary>
        bool _skipArchive;
        /// <summary>
        /// The state starts as Created. The setter is public, so the transition methods below are
        /// not the only way the state can change.
        /// </summary>
        public JobState State { get; set; } = new JobState.Created();

        /// <summary>
        /// Commands are keyed by id, so adding a command whose id is already present replaces the
        /// earlier one.
        /// </summary>
        readonly Dictionary<JobCommandId, IJobCommand> _jobCommands = new Dictionary<JobCommandId, IJobCommand>();
        readonly Func<IEnumerable<IJob>> _dependencies;

        public abstract string GetTitle();
        public abstract string GetDescription();
        public abstract override string ToString();
        protected abstract Task RunJobWorkAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Initializes a new instance of <see cref="Job"/> class.
        /// </summary>
        protected Job(JobFamily family, JobType type, FileSystemPath jobPath, ObjectHash jobItemHash,
                      IJobUndoConfiguration undoConfiguration, Func<IEnumerable<IJob>> dependencies, ISubscription subscription)
            : this(family, type, jobPath.Value, jobItemHash, undoConfiguration, dependencies, subscription)
        {
            // The chained constructor sets Path to null, so it is assigned again here. For
            // path-based jobs, the string id inside ValueId is the path's value.
            Path = jobPath;
        }

        protected Job(JobFamily family, JobType type, string uniqueId, ObjectHash jobItemHash, 
                      IJobUndoConfiguration undoConfiguration, Func<IEnumerable<IJob>> dependencies, ISubscription subscription)
        {
            Family = family;
            Type = type;
            // ValueId is built from the family, the type, the string id and the item hash.
            // UniqueId is a fresh Guid for each instance, so two jobs made from identical inputs
            // still differ in UniqueId.
            ValueId = new JobValueId(family, type, uniqueId, jobItemHash);
            UniqueId = Guid.NewGuid();
            Path = null;

            UndoConfiguration = undoConfiguration;
            _dependencies = dependencies;

            Subscription = subscription;
        }

        public Guid UniqueId { get; }
        public JobValueId ValueId { get; }
        public JobType Type { get; }
        public JobFamily Family { get; }
        public FileSystemPath Path { get; }
        public DateTime? ArchivedDateTime { get; private set; }
        public IReadOnlyCollection<IJobCommand> Commands => _jobCommands.Values;
        public IJobUndoConfiguration UndoConfiguration { get; }
        /// <summary>
        /// The delegate is invoked on every read, so each access may yield a newly computed
        /// sequence.
        /// </summary>
        public IEnumerable<IJob> Dependencies => _dependencies();
        /// <summary>
        /// Example: a job that is Queued and not blocked, whose dependencies are one Complete and
        /// one Archived, is ready. A single dependency that is Running or in Error makes it not
        /// ready. With no dependencies, All returns true.
        /// </summary>
        public bool ReadyToRun => State is JobState.Queued {Blocked: false} && Dependencies.All(x => x.State is JobState.Complete or JobState.Archived);
        public virtual bool AllowsParallelExecution => true;
        public ISubscription Subscription { get; }

        public void PrepareToRun()
        {
            if (!ReadyToRun)
            {
                // The message includes the current state and how many dependencies are neither
                // Complete nor Archived.
                throw new InvalidOperationException($"Cannot run a job that has not been queued and has all dependencies met. Current State = {State}, Dependencies not met = {Dependencies.Count(x => x.State is not (JobState.Complete or JobState.Archived))}");
            }

            // PrepareToRun must succeed before RunAsync, because only the checks in this method
            // enforce queueing and dependency readiness.
            State = new JobState.Running();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            // Only Error skips the work here. A Fatal state does not stop RunJobWorkAsync from
            // running.
            if (State is JobState.Error)
            {
                return;
            }

            await RunJobWorkAsync(cancellationToken);

            // If RunJobWorkAsync throws or is cancelled, this line is never reached and the state
            // keeps its earlier value.
            State = new JobState.Complete();
        }

        public virtual IHistoricalJob Archive()
        {
            if (_skipArchive)
            {
                return null;
            }

            State = new JobState.Archived();
            // The archive time uses local time.
            ArchivedDateTime = DateTime.Now;

            // The title and description are computed after the state becomes Archived, so any text
            // that depends on state sees Archived.
            return new HistoricalJob(Family, Type, UniqueId, ValueId, GetTitle(), GetDescription(), Path, ArchivedDateTime.Value, Subscription.DriveType);
        }

        public void Queue()
        {
            if (State is JobState.Error)
            {
                throw new InvalidOperationException($"Cannot queued a job that has errors. Current State = {State}");
            }

            // Any state except Error is replaced by an unblocked Queued state, including Running
            // and Complete.
            State = new JobState.Queued();
        }

        public void QueueBlocked(BlockStatus blockStatus)
        {
            if (State is JobState.Error)
            {
                throw new InvalidOperationException($"Cannot queued a job that has errors. Current State = {State}");
            }

            // ReadyToRun requires Queued with Blocked false. Whether a job queued this way can run
            // therefore depends on the Blocked value this state gets from blockStatus.
            State = new JobState.Queued(blockStatus);
        }

        public void Error(JobFailureDetails details)
        {
            // The failure details are kept in the state, where GetErrorMessage reads their
            // message.
            State = new JobState.Error(details);
        }

        public void Fatal(JobFailureDetails details)
        {
            State = new JobState.Fatal(details);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void AddOrUpdateCommand(IJobCommand command)
        {
            _jobCommands[command.Id] = command;
        }

        public void AddOrUpdateCommands(IEnumerable<IJobCommand> commands)
        {
            foreach (var command in commands)
            {
                _jobCommands[command.Id] = command;
            }
        }

        public IReadOnlyList<IJobCommand> GetOrderedCommands()
        {
            // Ids with no registered command are skipped. Every Separator id yields a new
            // SeparatorCommand, whether or not commands exist around it. For example, with only
            // GoToFolder registered, the default order gives a separator followed by GoToFolder.
            var commandIds = GetOrderedCommandIds();
            var result = new List<IJobCommand>(commandIds.Count);

            foreach (var id in commandIds)
            {
                if (id == JobCommandId.Separator)
                {
                    result.Add(new SeparatorCommand());
                    continue;
                }

                if (_jobCommands.ContainsKey(id))
                {
                    result.Add(_jobCommands[id]);
                }
            }

            return result;
        }

        public virtual JobAnalyticsData GetAnalytics(bool isStart)
        {
            // Returns null unless a subclass overrides it, as DeleteFolderJob does.
            return null;
        }

        protected virtual IReadOnlyList<JobCommandId> GetOrderedCommandIds()
        {
            return new[]
            {
                JobCommandId.NamingValidator,
                JobCommandId.ResolveConflict,
                JobCommandId.RetrySyncError,
                JobCommandId.Undo,
                JobCommandId.SupportDiagnostics,
                JobCommandId.Separator,
                JobCommandId.GoToFolder,
            };
        }

        protected string GetErrorMessage()
        {
            // Returns the failure message for the Error and Fatal states, and null for every other
            // state.
            return State switch
            {
                JobState.Error error => error.Details.Message,
                JobState.Fatal fatal => fatal.Details.Message,
                _ => null
            };
        }

        public virtual IEnumerable<IJobMessage> GetJobEndedMessages() => Enumerable.Empty<IJobMessage>();

        /// <summary>
        /// This cannot be undone; every later call to Archive returns null.
        /// </summary>
        public void SkipArchival() => _skipArchive = true;
    }
}
