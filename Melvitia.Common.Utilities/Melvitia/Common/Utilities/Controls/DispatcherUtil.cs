using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Melvitia.Common.Utilities.Controls;

/// <summary>Runs work on a dispatcher's thread: directly when already on it, else through the dispatcher.</summary>
public static class DispatcherUtil
{
    public static void DispatcherCheckAndAccessAndInvokeIfNecessary(Dispatcher dispatcher, Action action)
    {
        if (dispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            dispatcher.Invoke(action);
        }
    }

    public static T DispatcherCheckAndAccessAndInvokeIfNecessary<T>(Dispatcher dispatcher, Func<T> function)
        => dispatcher.CheckAccess() ? function() : dispatcher.Invoke(function);

    public static Task DispatcherCheckAndAccessAndInvokeIfNecessaryAsync(Dispatcher dispatcher, Action action)
    {
        if (dispatcher.CheckAccess())
        {
            action();
            return Task.CompletedTask;
        }

        return dispatcher.InvokeAsync(action).Task;
    }

    /// <summary>As above for asynchronous work; the task completes when the work has.</summary>
    public static Task DispatcherCheckAndAccessAndInvokeIfNecessaryAsync(Dispatcher dispatcher, Func<Task> function)
        => dispatcher.CheckAccess() ? function() : dispatcher.InvokeAsync(function).Task.Unwrap();

    /// <summary>Runs the action now when on the dispatcher's thread, else queues it and returns at once.</summary>
    public static void DispatcherCheckAccessAndBeginInvokeIfNecessary(Dispatcher dispatcher, Action action)
    {
        if (dispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            dispatcher.BeginInvoke(action);
        }
    }
}
