using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Autodesk.Common.Exceptions;

namespace Melvitia.Connector.Forge.Common.Utils
{
    /// <summary>
    /// Utility class for handling some chores related to the UI thread.
    /// </summary>
    public class UiThreadUtil
    {
        /// <summary>
        /// Background UI thread specific to the login requests.
        /// </summary>
        private readonly Lazy<TaskScheduler> _uiTaskScheduler;

        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentProcessId();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public UiThreadUtil()
        {
            // The UI thread starts only on the first use of LoginTaskScheduler, and at most once
            // even when threads race.
            _uiTaskScheduler = new Lazy<TaskScheduler>(StartBackgroundUiThread, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        /// <summary>
        /// Instantiate the <see cref="_uiTaskScheduler"/> by starting a new STA UI thread.
        /// </summary>
        /// <returns>The task scheduler associated with the newly started UI thread.</returns>
        /// <exception cref="JALRANIXIdentityException">If the task scheduler failed to initialize</exception>
        private static TaskScheduler StartBackgroundUiThread()
        {
            TaskScheduler uiTaskScheduler = null;
            var taskSchedulerCreated = new AutoResetEvent(false);
            // The scheduler is captured inside the new thread so its tasks run on that thread's
            // dispatcher.
            var backgroundUiThread = new Thread(
                () =>
                {
                    SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
                    uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                    // Signals the waiting caller before Dispatcher.Run, which blocks this thread
                    // for its whole life.
                    taskSchedulerCreated.Set();
                    Dispatcher.Run();
                }
                );

            // WPF dispatchers and the clipboard need a single-threaded apartment thread.
            backgroundUiThread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive after the main thread
            // ends.
            backgroundUiThread.IsBackground = true;
            backgroundUiThread.Start();
            // Returns only after the thread has set uiTaskScheduler, so the value read below is
            // the one it assigned.
            taskSchedulerCreated.WaitOne();

            ExceptionUtils.GetNonNullOrThrow(uiTaskScheduler, nameof(uiTaskScheduler), nameof(StartBackgroundUiThread));

            return uiTaskScheduler;
        }

        /// <summary>
        /// Gets the task scheduler for the background UI thread.
        /// </summary>
        public TaskScheduler LoginTaskScheduler => _uiTaskScheduler.Value;

        /// <summary>
        /// Executes the specified operation on the UI thread.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public Task ExecuteOnGuiThread(Action action)
        {
            // Runs the action on the background UI thread; it is not cancellable once queued.
            return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, LoginTaskScheduler);
        }

        /// <summary>
        /// Executes the specified operation on the UI thread.
        /// </summary>
        /// <typeparam name="T">The return type of the function.</typeparam>
        /// <param name="func">The function to execute.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        internal Task<T> ExecuteOnGuiThread<T>(Func<T> func)
        {
            return Task.Factory.StartNew(func, CancellationToken.None, TaskCreationOptions.None, LoginTaskScheduler);
        }
    }
}
