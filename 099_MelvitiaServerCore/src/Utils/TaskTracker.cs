using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Keeps fire-and-forget tasks until they finish, so that tests can wait for them.
    /// </summary>
    internal sealed class TaskTracker
    {
        private readonly HashSet<Task> _tasks = new HashSet<Task>();

        public IEnumerable<Task> ActiveTasks
        {
            get
            {
                lock (_tasks)
                {
                    return _tasks.ToArray();
                }
            }
        }

        public void Track(Task task)
        {
            lock (_tasks)
            {
                _tasks.Add(task);
            }

            task.ContinueWith(t =>
            {
                lock (_tasks)
                {
                    _tasks.Remove(t);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
