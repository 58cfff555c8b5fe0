/*
 * Decides whether this instance may run by counting the processes that share the current process
 * name. Running is refused when the lookup throws InvalidOperationException, returns null, or
 * finds more than one such process. No release handle is ever returned.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class CheckProcessesConstraint : IIsOkToRunConstraint
    {
        private readonly IProcessMethods _processMethods;

        public CheckProcessesConstraint(IProcessMethods processMethods)
        {
            _processMethods = processMethods ?? throw new ArgumentNullException(nameof(processMethods));
        }

        public (IDisposable releaseHandle, bool isOkToRun) IsOkToRun()
        {
            var name = _processMethods.GetCurrentProcess().ProcessName;
            System.Diagnostics.Process[] processByName;

            try
            {
                processByName = _processMethods.GetProcessesByName(name);
            }
            catch (InvalidOperationException)
            {
                return (null, false);
            }

            // More than one match means another process with this name is running; zero or one
            // match is accepted.
            if (processByName == null || processByName.Length > 1)
            {
                return (null, false);
            }

            return (null, true);
        }
    }
}
