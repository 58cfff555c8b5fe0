/*
 * Wraps one RemoteToLocalChange as a read-only troubleshooting incident, passing its path,
 * operation and exception straight through and deriving the reason and display name from them.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    internal sealed class CloudUpdatesTroubleshootingIncident : ICloudUpdatesTroubleshootingIncident
    {
        public CloudUpdatesTroubleshootingIncident(RemoteToLocalChange remoteToLocalChange)
        {
            Check.IsNotNull(remoteToLocalChange, nameof(remoteToLocalChange));
            _remoteToLocalChange = remoteToLocalChange;
        }

        public FileSystemPath FullPath => _remoteToLocalChange.FullPath;

        public RemoteToLocalOperation Operation => _remoteToLocalChange.Operation;

        public CloudUpdatesTroubleShootingIncidentReason Reason
        {
            get
            {
                // A change with no recorded exception counts as NotAttempted, and any exception,
                // whatever its type, makes it Failed.
                return _remoteToLocalChange.Exception == null
                    ? CloudUpdatesTroubleShootingIncidentReason.NotAttempted
                    : CloudUpdatesTroubleShootingIncidentReason.Failed;
            }
        }

        /// <summary>
        /// The display name is the raw path value.
        /// </summary>
        public string Name => FullPath.Value;

        public Exception? Exception => _remoteToLocalChange.Exception;

        private readonly RemoteToLocalChange _remoteToLocalChange;
    }
}
