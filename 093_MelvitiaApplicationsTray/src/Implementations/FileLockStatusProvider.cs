/*
 * Asks the desktop connector service which processes hold a lock on a file and reports whether any
 * do, without letting a service error escape.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class FileLockStatusProvider : IFileLockStatusProvider
    {
        private readonly IDesktopConnectorServiceClient _client;
        private readonly ILogger _logger;

        public FileLockStatusProvider(IDesktopConnectorServiceClient client, ILogger logger)
        {
            Check.IsNotNull(client, nameof(client));
            Check.IsNotNull(logger, nameof(logger));
            _client = client;
            _logger = logger.CreateContextLogger(["FileLockStatusProvider"]);
        }

        public bool TryCheckIfFileLocked(string path, out IEnumerable<int> processIds)
        {
            try
            {
                // A null reply becomes an empty sequence so callers can always enumerate
                // processIds.
                processIds = _client.GetProcessesWithLockOnFile(path) ?? Enumerable.Empty<int>();
            }
            catch (System.Exception ex)
            {
                // On any exception the method returns false with an empty sequence and logs the
                // error together with the path.
                processIds = Enumerable.Empty<int>();
                _logger.LogError(ex, "An error occured while trying to check if file : {path} has a lock", path);
            }

            return processIds.Any();
        }
    }
}
