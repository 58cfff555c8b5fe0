using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Server.Core.Utils.LoggingInterfaces
{
    /// <summary>
    /// The program's loggers, handed to the core at start-up.
    /// </summary>
    public interface ICoreLogger
    {
        ILogger Logger { get; }

        IAdpLogger AdpLogger { get; }

        IRequestLogger RequestLogger { get; }
    }
}
