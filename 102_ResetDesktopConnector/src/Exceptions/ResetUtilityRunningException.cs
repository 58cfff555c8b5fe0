using Melvitia.Common.Contracts.Interfaces;

namespace ResetDesktopConnector.Exceptions
{
    /// <summary>Another copy of the program is running, so this one does not reset.</summary>
    internal sealed class ResetUtilityRunningException : ExpectedException
    {
        public ResetUtilityRunningException(string message, string processName)
            : base(message)
        {
            ProcessName = processName;
        }

        public string ProcessName { get; }
    }
}
