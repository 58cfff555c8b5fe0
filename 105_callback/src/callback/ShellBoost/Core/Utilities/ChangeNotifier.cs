using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Represents a watcher for shell change notifications.
    /// </summary>
    public class ChangeNotifier : IDisposable
    {
        /// <summary>
        /// Represents a change notifier window.
        /// </summary>
        private class NotifyWindow : NativeWindow
        {
            /// <summary>
            /// With HWND_MESSAGE as parent this is a message-only window. It receives posted
            /// messages but is never shown and gets no broadcasts.
            /// </summary>
            private const int HWND_MESSAGE = -3;
            private const int WM_APP = 0x8000;
            /// <summary>
            /// The shell posts this message for each change. It sits in the WM_APP range so it
            /// cannot clash with system messages.
            /// </summary>
            private const int WM_SHELL_NOTIFY = WM_APP + 1;
            internal const int WM_CLOSE_NOTIFIER = WM_APP + 2;

            private readonly uint _registrationId;
            private readonly ShellItemIdList _idlist;
            private readonly ChangeNotifier _notifier;

            public NotifyWindow(ChangeNotifier notifier, ShellItemIdList idlist, bool recursive, WindowsShell.SHCNE events, WindowsShell.SHCNRF flags)
            {
                _notifier = notifier;
                _idlist = idlist;

                CreateParams cp = new CreateParams();
                cp.Style = 0;
                cp.ExStyle = 0;
                cp.ClassStyle = 0;
                // The TickCount suffix makes the caption vary between instances.
                cp.Caption = this.GetType().FullName + System.Environment.TickCount.ToString();
                cp.Parent = new System.IntPtr(HWND_MESSAGE);

                CreateHandle(cp);

                if (_idlist != null)
                {
                    _registrationId = ShellUtilities.ChangeNotifyRegister(Handle, events, WM_SHELL_NOTIFY, new ChangeNotifyEntry[] { new ChangeNotifyEntry(_idlist, recursive) }, flags);
                }
                else
                {
                    _registrationId = ShellUtilities.ChangeNotifyRegister(Handle, events, WM_SHELL_NOTIFY, null, flags);
                }
            }

            public override void DestroyHandle()
            {
                // Deregistration comes first, so the shell stops posting to the handle before it
                // is destroyed.
                ShellUtilities.ChangeNotifyDeregister(_registrationId);

                base.DestroyHandle();
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_CLOSE_NOTIFIER)
                {
                    DestroyHandle();
                    Application.ExitThread();
                    return;
                }

                if (m.Msg == WM_SHELL_NOTIFY)
                {
                    System.IntPtr hLock = ShellUtilities.ChangeNotificationLock(m.WParam, m.LParam.ToInt32(), out var idlist1, out var idlist2, out var evt);
                    // A zero lock handle means the notification could not be read, and no event is
                    // raised.
                    if (hLock != System.IntPtr.Zero)
                    {
                        ShellUtilities.ChangeNotificationUnlock(hLock);

                        ChangeNotifyEventArgs arg = new ChangeNotifyEventArgs(idlist1, idlist2, evt);
                        // The notifier is passed as sender, not the window.
                        _notifier.OnNotify(_notifier, arg);
                    }
                }

                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ChangeNotifier" /> class.
        /// </summary>
        /// <param name="idList">The item identifier list of the object to watch.</param>
        /// <param name="recursive">'True' to receive notifications from the identifier list 
        /// and all its subfolders; otherwise, 'False'.</param>
        public ChangeNotifier(IWithIdList idList, bool recursive = true, WindowsShell.SHCNE events = WindowsShell.SHCNE.SHCNE_ALLEVENTS, int waitForErrorTimeout = 100, WindowsShell.SHCNRF registerFlags = WindowsShell.SHCNRF.SHCNRF_InterruptLevel | WindowsShell.SHCNRF.SHCNRF_ShellLevel)
        {
            RegisterFlags = registerFlags;
            IdList = idList;

            // The window and its message loop live on a thread-pool thread, so Notify handlers run
            // on that thread. Application.Run does not return before Dispose, so Wait normally
            // ends at the timeout. A constructor exception thrown before then surfaces here as an
            // AggregateException. _window may still be null after this returns, which is why
            // Dispose checks it for null.
            System.Threading.Tasks.Task.Run(() =>
            {
                _window = new NotifyWindow(this, idList?.IdList, recursive, events, RegisterFlags);
                Application.Run();
            }).Wait(waitForErrorTimeout);
        }

        [DllImport("user32.dll")]
        private static extern bool PostMessage(System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam);

        public event System.EventHandler<ChangeNotifyEventArgs> Notify;

        private NotifyWindow _window;
        private bool _disposedValue = false;

        public IWithIdList IdList { get; }
        public WindowsShell.SHCNRF RegisterFlags { get; }
        public virtual object Tag { get; set; }

        protected virtual void OnNotify(object sender, ChangeNotifyEventArgs e)
        {
            Notify?.Invoke(sender, e);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // The window is destroyed only on an explicit Dispose, by its own thread when
                    // it takes the posted message, which also ends that thread's message loop. The
                    // finalizer path never touches it.
                    if (_window != null)
                    {
                        PostMessage(_window.Handle, NotifyWindow.WM_CLOSE_NOTIFIER, System.IntPtr.Zero, System.IntPtr.Zero);
                    }
                }

                _disposedValue = true;
            }
        }

        ~ChangeNotifier()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }
    }
}
