using Melvitia.Common.Utilities.Process;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace FileSystemMonitor.Core.Internal
{
    /// <summary>
    /// Class that can be used to capture the logged in users for a machine that has one or more sessions.
    /// Hook on to the <see cref="ActiveUsersChangedEvent"/> event for a change in which users are logged
    /// into the machine.
    /// </summary>
    public class MachineUsers : IDisposable
    {
        private Timer? _checkLoggedInMachineUsersTimer = null;
        private const int _checkLoggedInMachineUsersTimerInterval = 5;  // 5 Seconds.
        private bool disposed = false;
        private string? _oneStringAllUsers = null;

        public MachineUsers()
        {
            // The timer is created disarmed and then armed as a one-shot. Each callback re-arms it
            // in finally, so scans never overlap and start 5 seconds after the previous one ended.
            _checkLoggedInMachineUsersTimer = new Timer(CheckLoggedInMachineUsersCallback, null, Timeout.Infinite, Timeout.Infinite);
            _checkLoggedInMachineUsersTimer.Change(_checkLoggedInMachineUsersTimerInterval * 1000, Timeout.Infinite);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
                
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (_checkLoggedInMachineUsersTimer is not null)
                {
                    _checkLoggedInMachineUsersTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    _checkLoggedInMachineUsersTimer.Dispose();
                    _checkLoggedInMachineUsersTimer = null;
                }
            }

            disposed = true;
        }

        public event EventHandler? ActiveUsersChangedEvent;

        /// <summary>
        /// Get a collection of account names (as DOMAIN\USERNAME) that are running the 
        /// Explore.exe process which also signifies the user is "logged in."
        /// </summary>
        public static IList<string> Active()
        {
            List<string> users = new();
            var explorer = Process.GetProcessesByName("explorer");
            foreach (var process in explorer)
            {
                if (Processes.GetProcessOwner(process, out string? userDomainName))
                {
                    // Several explorer processes for one user collapse into a single
                    // case-insensitive entry. Processes whose owner cannot be resolved are
                    // skipped.
                    if (!users.Contains(userDomainName, StringComparer.OrdinalIgnoreCase))
                        users.Add(userDomainName);
                }
            }

            return users;
        }

        private void CheckLoggedInMachineUsersCallback(object? state)
        {
            // Dispose nulls the timer field, so a callback that is already queued exits here.
            if (_checkLoggedInMachineUsersTimer == null)
                return;

            try
            {
                // Sorting makes the same set of users in a different process order produce the
                // same joined string.
                var users = Active()
                    .OrderBy(y => y)
                    .ToArray();

                // Convert all the users into a single comma seperated string so we can easily compare.
                var allUsers = string.Join(",", users);

                // The first scan only records a baseline and raises no event. An empty user list
                // is a baseline too, so a change from no users to some users raises the event.
                if (_oneStringAllUsers == null)
                {
                    _oneStringAllUsers = allUsers;
                }
                else
                {
                    if (!allUsers.Equals(_oneStringAllUsers, StringComparison.OrdinalIgnoreCase))
                    {
                        _oneStringAllUsers = allUsers;
                        if (ActiveUsersChangedEvent is not null)
                            ActiveUsersChangedEvent(this, null);
                    }
                }
            }
            finally
            {
                var timer = _checkLoggedInMachineUsersTimer;
                try
                {
                    timer?.Change(_checkLoggedInMachineUsersTimerInterval * 1000, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
