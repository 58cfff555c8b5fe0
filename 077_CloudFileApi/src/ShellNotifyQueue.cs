/*
 * Runs shell-notify actions one at a time on a long-running background task, so callers can
 * enqueue from any thread without waiting. Enqueue adds to a concurrent queue and signals an
 * auto-reset event. The worker wakes on that event and drains the queue. It then sleeps before
 * waiting again, which batches actions that arrive close together.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Vanara.PInvoke;

namespace CloudFileApi
{
    internal class ShellNotifyQueue : IShellNotifyQueue
    {
        private const int INCREMENTAL_FLUSH_COUNT = 1000;

        private CancellationTokenSource CancellationToken { get; set; } = new CancellationTokenSource();

        private Task QueueThread { get; set; }

        private ConcurrentQueue<IShellNotifyAction> ActionQueue { get; } = new ConcurrentQueue<IShellNotifyAction>();

        private AutoResetEvent QueueReady { get; } = new AutoResetEvent(false);

        public ShellNotifyQueue()
        {
            Start();
        }

        public void Enqueue(IShellNotifyAction action)
        {
            ActionQueue.Enqueue(action);
            // An auto-reset event stays set until one wait consumes it. Items added while the
            // worker is draining or sleeping make its next WaitOne return at once.
            QueueReady.Set();
        }

        private void Thread()
        {
            CancellationToken token = CancellationToken.Token;
            try
            {
                token.ThrowIfCancellationRequested();
                while (true)
                {
                    QueueReady.WaitOne();
                    int i = 0;

                    // Flushing happens when the queue looks empty after a dequeue, or when i is a
                    // multiple of 1000. For a run of 2500 items, items 0, 1000 and 2000 flush,
                    // along with the last item.
                    while (ActionQueue.TryDequeue(out IShellNotifyAction action))
                    {
                        // Important to flush to make hydrations visible on final flush without closing process.
                        // Flush after last item in queue, otherwise we make too many calls to SHChangeNotify.
                        bool shouldFlush = ActionQueue.IsEmpty || (i % INCREMENTAL_FLUSH_COUNT) == 0;
                        try
                        {
                            action.Execute(
                                shouldFlush
                                    ? Shell32.SHCNF.SHCNF_FLUSH
                                    : Shell32.SHCNF.SHCNF_IDLIST
                            );
                        }
                        catch (Exception ex) when (!(ex is OperationCanceledException))
                        {
                            // A failing action is skipped so the worker keeps serving later items.
                        }

                        i++;
                    }

                    // Signals that arrive during this pause are kept by the event, so the next
                    // pass handles them together.
                    System.Threading.Thread.Sleep(250);
                }
            }
            catch (OperationCanceledException) { }
            // Clearing the task lets a later Start call create a new worker after a cancelled run.
            QueueThread = null;
        }

        public void Start()
        {
            // A non-null task means a worker is already running, so repeated calls do not start a
            // second one.
            if (QueueThread != null)
            {
                return;
            }

            // A fresh token source is needed because a cancelled source cannot be reused.
            CancellationToken = new CancellationTokenSource();
            QueueThread = new Task(() => Thread(), CancellationToken.Token, TaskCreationOptions.LongRunning);
            QueueThread.Start();
        }
    }
}
