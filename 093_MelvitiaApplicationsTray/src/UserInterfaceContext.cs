/*
 * Runs work on the dispatcher of the thread that created the instance. When the caller is already
 * on that thread the work runs directly; otherwise it is dispatched, in blocking, fire-and-forget
 * or awaitable form. CoalesceOnUIThread adds an IBinaryGate, so repeated requests made before the
 * queued one runs collapse into a single run.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;

namespace Melvitia.Applications.Tray
{
    internal class UserInterfaceContext : IUserInterfaceContext
    {
        private readonly Dispatcher _mainDispatcher;

        public UserInterfaceContext()
        {
            // The instance targets whichever thread constructs it, so it has to be created on the
            // UI thread.
            _mainDispatcher = Dispatcher.CurrentDispatcher;
        }

        public void BeginExecuteOnUIThread(Action action)
        {
            DispatcherUtil.DispatcherCheckAccessAndBeginInvokeIfNecessary(_mainDispatcher, action);
        }

        public void ExecuteOnUIThread(Action action)
        {
            DispatcherUtil.DispatcherCheckAndAccessAndInvokeIfNecessary(_mainDispatcher, action);
        }

        public T ExecuteOnUIThread<T>(Func<T> func)
        {
            return DispatcherUtil.DispatcherCheckAndAccessAndInvokeIfNecessary(_mainDispatcher, func);
        }

        public Task ExecuteOnUIThreadAsync(Func<Task> action)
        {
            return DispatcherUtil.DispatcherCheckAndAccessAndInvokeIfNecessaryAsync(_mainDispatcher, action);
        }

        public Task ExecuteOnUIThreadAsync(Action action)
        {
            return DispatcherUtil.DispatcherCheckAndAccessAndInvokeIfNecessaryAsync(_mainDispatcher, action);
        }

        public async Task<T> ExecuteOnUIThreadAsync<T>(Func<T> func)
        {
            if (_mainDispatcher.CheckAccess())
            {
                return  await Task.FromResult<T>(func.Invoke());
            }

            return await _mainDispatcher.InvokeAsync<T>(func, DispatcherPriority.Normal);
        }

        public async Task<T> ExecuteOnUIThreadAsync<T>(Func<Task<T>> func)
        {
            if (_mainDispatcher.CheckAccess())
            {
                return await Task.FromResult(await func.Invoke());
            }

            // InvokeAsync yields the Task<T> that func returns, so the outer await gets that task
            // and the inner await waits for its result.
            return await await _mainDispatcher.InvokeAsync<Task<T>>(func, DispatcherPriority.Normal);
        }

        public void CoalesceOnUIThread(IBinaryGate gate, Action action)
        {
            if (!gate.TryAcquire())
            {
                return;
            }
            BeginExecuteOnUIThread(() =>
            {
                // The gate is released before the action runs, so a request arriving while the
                // action runs queues a new run instead of being dropped. For example, three calls
                // before dispatch give one run.
                gate.Release();
                action();
            });
        }
    }
}
