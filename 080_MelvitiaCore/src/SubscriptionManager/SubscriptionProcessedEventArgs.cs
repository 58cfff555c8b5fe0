/*
 * Event data for a subscription that has finished processing. It adds outcome flags, lists of long
 * and trailing-whitespace paths (empty by default), and a list of tasks that handlers register for
 * the raiser to await. The shorter constructor supplies an EmptySyncResponse for the
 * subscription's folder.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Autodesk.Extensions;

    using Melvitia.RemoteFileSystem.Contracts;

    public class SubscriptionProcessedEventArgs : SubscriptionProcessingEventArgs
    {
        public SubscriptionProcessedEventArgs(
            ISubscription subscription,
            SubscriptionOperation subscriptionOperation,
            bool isInitialSync = false)
            : this(subscription, subscriptionOperation, new EmptySyncResponse(subscription.FolderId))
        {
        }

        private readonly List<Task> _tasksToAwait = new List<Task>();

        public IEnumerable<string> TrailingWhitespacePaths { get; set; } = System.Linq.Enumerable.Empty<string>();

        public IEnumerable<string> LongPaths { get; set; } = System.Linq.Enumerable.Empty<string>();

        public SubscriptionProcessedEventArgs(
            ISubscription subscription,
            SubscriptionOperation subscriptionOperation,
            ISyncResponse syncResponse) : base(subscription, subscriptionOperation, syncResponse)
        {
        }

        public bool Failed { get; set; }

        public bool HasLongPaths { get; set; }
        
        /// <summary>
        /// Null tasks are rejected; tasks are kept in the order they were added and exposed through
        /// TasksToAwait.
        /// </summary>
        public void AddTaskToAwait(Task task)
        {
            Check.IsNotNull(task, nameof(task));
            _tasksToAwait.Add(task);
        }

        public IEnumerable<Task> TasksToAwait => _tasksToAwait;
    }
}
