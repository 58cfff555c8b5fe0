using System;
using System.Threading;
using System.Windows.Threading;

namespace Autodesk.Common.Windows.Utils;

/// <summary>
/// A user-interface thread of its own (STA, with a running WPF dispatcher) for code that has none
/// (a service, a background monitor): the first <see cref="Run"/> starts it and every call's work
/// runs on it, one after another, so COM objects made there are also used and released there.
/// </summary>
public class GuiContext
{
    private readonly object _lock = new object();
    private Dispatcher? _dispatcher;

    [ThreadStatic]
    private static IntPtr _parentWindowHandle;

    /// <summary>The parent window given to <see cref="Run"/> for the work running now on this thread.</summary>
    public static IntPtr ParentWindowHandle
    {
        get => _parentWindowHandle;
        private set => _parentWindowHandle = value;
    }

    /// <summary>
    /// Runs <paramref name="threadAction"/> on the context's thread. <paramref name="threadInitializer"/>
    /// is given the thread's dispatcher when the first call starts the thread.
    /// </summary>
    /// <param name="isSynchronous">Whether to wait for the action to end.</param>
    /// <param name="parentWindowHandle">The window the action's dialogs belong to, in <see cref="ParentWindowHandle"/> while it runs.</param>
    /// <returns>The action's exception when waiting; null when it ended without one, or when not waiting.</returns>
    public Exception? Run(bool isSynchronous, IntPtr parentWindowHandle, Action<Dispatcher>? threadInitializer, Action threadAction)
    {
        if (threadAction == null)
            throw new ArgumentNullException(nameof(threadAction));
        var dispatcher = EnsureThread(threadInitializer);
        Exception? failure = null;
        Action work = () =>
        {
            ParentWindowHandle = parentWindowHandle;
            try
            {
                threadAction();
            }
            catch (Exception e)
            {
                failure = e;
            }
            finally
            {
                ParentWindowHandle = IntPtr.Zero;
            }
        };
        if (!isSynchronous)
        {
            dispatcher.BeginInvoke(work);
            return null;
        }
        if (dispatcher.CheckAccess())
            work();
        else
            dispatcher.Invoke(work);
        return failure;
    }

    private Dispatcher EnsureThread(Action<Dispatcher>? threadInitializer)
    {
        lock (_lock)
        {
            if (_dispatcher != null)
                return _dispatcher;
            using var started = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                _dispatcher = Dispatcher.CurrentDispatcher;
                try
                {
                    threadInitializer?.Invoke(_dispatcher);
                }
                finally
                {
                    started.Set();
                }
                Dispatcher.Run();
            })
            {
                IsBackground = true,
                Name = nameof(GuiContext),
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.Wait();
            return _dispatcher!;
        }
    }
}
