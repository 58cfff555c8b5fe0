/*
 * Stops a second copy of the reset utility from going on: it asks the process methods for
 * processes with the utility's name and throws when it finds more than one.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using ResetDesktopConnector.Exceptions;
using ResetDesktopConnector.Properties;

namespace ResetDesktopConnector.Utils
{
    internal sealed partial class ResetUtilityProcessUtils : IResetUtilityProcessUtils
    {
        private readonly IProcessMethods _processMethods;
        private const string ResetUtilityProcess = "ResetDesktopConnector";

        public ResetUtilityProcessUtils(IProcessMethods processMethods)
        {
            Check.IsNotNull(processMethods, nameof(processMethods));

            _processMethods = processMethods;
        }

        public void ThrowIfResetUtilityIsRunning()
        {
            if (isAnotherResetUtilityProcessRunning())
            {
                throw new ResetUtilityRunningException(Resources.ResetUtilityRunning, ResetUtilityProcess);
            }
        }

        private bool isAnotherResetUtilityProcessRunning()
        {
            // The count includes this process when it runs under that name, so 1 means it runs
            // alone and 2 means another copy is running.
            return _processMethods.GetProcessesByName(ResetUtilityProcess).Length > 1;
        }
    }
}
