using Melvitia.Common.Contracts.Interfaces;

namespace ResetDesktopConnector.Exceptions
{
    /// <summary>The command line held an argument that is not one of the program's flags.</summary>
    internal sealed class UnexpectedFlagException : ExpectedException
    {
        public UnexpectedFlagException(string message)
            : base(message)
        {
        }
    }
}
