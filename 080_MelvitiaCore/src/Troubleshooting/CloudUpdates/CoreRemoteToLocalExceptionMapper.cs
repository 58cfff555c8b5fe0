using System;
using System.ComponentModel;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    internal class CoreRemoteToLocalExceptionMapper : IRemoteToLocalExceptionMapperAddIn
    {
        /// <summary>
        /// Maps a null exception to None, a Win32 error 183 to PathCollision, the pending-scan
        /// exception to its own type, and everything else to Unknown, which lets the composite
        /// mapper try the next add-in.
        /// </summary>
        public RemoteToLocalExceptionType MapException(Exception? exception)
        {
            // At this time we don't have exception types from other addins,
            // so we can just return our known types and Unknown for everything
            // else.
            return exception switch
            {
                null                                    => RemoteToLocalExceptionType.None,
                Win32Exception { NativeErrorCode: Win32FileAlreadyExistsOnDisk } => RemoteToLocalExceptionType.PathCollision,
                CantApplyRemoteChangeBecauseScanPendingException =>
                    RemoteToLocalExceptionType.CantApplyRemoteChangeBecauseScanPendingException,
                _                                       => RemoteToLocalExceptionType.Unknown,
            };
        }

        private const int Win32FileAlreadyExistsOnDisk = 183;
    }
}
