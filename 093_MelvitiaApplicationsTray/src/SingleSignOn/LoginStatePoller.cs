/*
 * Checks the single sign-on client's login state on a timer and hands any bad state to a resolver.
 * The constructor builds a 15-minute System.Timers.Timer and wires its Elapsed event to the
 * handler. StartPolling and StopPolling switch that timer on and off, and Dispose stops it before
 * releasing it. On each tick the handler asks the client whether a user is logged in and whether
 * that login is valid, logs both answers, and calls the resolver when either is false.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.IDSDK;
using Melvitia.Common.Utilities;
using System;
using System.Timers;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal sealed class LoginStatePoller : ILoginStatePoller, IDisposable
    {
        /// <summary>
        /// Converted to 900,000 milliseconds for the timer interval.
        /// </summary>
        private const int _pollingIntervalInMinutes = 15;
        private bool _disposed;
        private readonly Timer _timer;
        private readonly ILogger _logger;
        private readonly IInvalidLoginStateResolver _invalidLoginStateResolver;

        public LoginStatePoller(ILogger logger, IInvalidLoginStateResolver invalidLoginStateResolver)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(invalidLoginStateResolver, nameof(invalidLoginStateResolver));

            _logger = logger.CreateContextLogger("LoginStatePoller");

            _invalidLoginStateResolver = invalidLoginStateResolver;

            // A timer built this way starts disabled, so no tick occurs until StartPolling.
            // AutoReset is left at its default of true, so it keeps firing every interval.
            _timer = new Timer(TimeSpan.FromMinutes(_pollingIntervalInMinutes).TotalMilliseconds);
            _timer.Elapsed += PollLoginStateHandler;
        }

        public void StartPolling()
        {
            // Calling this again while the timer runs is a no-op, so a second call does not
            // restart the interval.
            if (IsTimerEnabled())
            {
                return;
            }

            _timer.Start();
        }

        public void StopPolling()
        {
            _timer.Stop();
        }

        public bool IsTimerEnabled()
        {
            return _timer.Enabled;
        }

        public void Dispose()
        {
            StopPolling();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls harmless. The timer is released only on
        /// the disposing path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _timer.Dispose();
            }

            _disposed = true;
        }

        private void PollLoginStateHandler(object sender, ElapsedEventArgs e)
        {
            // No SynchronizingObject is set, so this runs on a thread-pool thread and not on the
            // UI thread.
            bool isUserLoggedIn = Client.IsLoggedIn();
            bool isUserloginValid = Client.IsLoginValid();

            _logger.Log(LogType.Info, new[] { "SSO" }, "PollLoginState - IsLoggedIn : {isUserLoggedIn}, IsLogInValid : {isUserloginValid}.", isUserLoggedIn, isUserloginValid);

            // Either failure is enough. For example, logged in but with an invalid login (true,
            // false) still calls the resolver.
            if (!isUserLoggedIn || !isUserloginValid)
            {
                _logger.Log(LogType.Warning, new[] { "SSO" }, "PollLoginState - Invalid login state detected.");
                _invalidLoginStateResolver.InvalidLoginStateResolver();
            }
        }
    }
}
