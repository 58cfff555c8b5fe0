/*
 * Read-only settings for the tray: service host and path pairs, log and working directories,
 * timeouts, retry counts and executable locations. Most values are strings.
 * GetProcessBasedTemporaryWorkingDirectory is the one method among them.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray
{
    internal interface ITrayConfigurationSettings
    {
        string LogFilesDirectory { get; }
        bool UseOutOfProcessInteractiveHandler { get; }
        string FileTransferDirectS3ApiBase { get; }
        string FileTransferDirectS3ApiPath { get; }
        string ForgeDmApiHost { get; }
        string ForgeDmApiPath { get; }
        string StorageApiHost { get; }
        string StorageApiPath { get; }
        string FileSyncApiHost { get; }
        string FileSyncApiPath { get; }
        string AccProjectHostPrefix { get; }
        string DerivativeHost { get; }
        string DerivativePath { get; }
        /// <summary>
        /// Three region-specific model derivative paths sit beside the shared DerivativePath.
        /// </summary>
        string ModelDerivativePathUS { get; }
        string ModelDerivativePathEmea { get; }
        string ModelDerivativePathAus { get; }
        string CommonWorkspaceHost { get; }
        string CommonWorkspacePath { get; }
        string L2FSHost { get; }
        string L2FSPath { get; }
        string ActivityServiceHost { get; }
        string ActivityServicePath { get; }

        /// <summary>
        /// This is nullable, unlike the other numeric settings, so an implementation can give no
        /// value at all.
        /// </summary>
        int? FileSyncApiResponseLimit { get; }

        TimeSpan FileSyncApiIdleTimeout { get; }
        TimeSpan VirtualFileSystemLastModifiedConstraint { get; }
        TimeSpan SyncSubscriptionCompactionInterval { get; }
        /// <summary>
        /// A method rather than a property, so an implementation may work out the string on each
        /// call.
        /// </summary>
        string GetProcessBasedTemporaryWorkingDirectory();
        TimeSpan AddInProcessStartupTimeout { get; }
        /// <summary>
        /// Pairs with AddInProcessStartupTimeout on the line above.
        /// </summary>
        int AddInProcessStartupRetries { get; }
        string JalvirexProvidersPipelineDirectory { get; }
        string JalvirexConfigurationDirectory { get; }
        string JalvirexRollingLogConfigurationFile { get; }
        string JalvirexTestHarnessExe { get; }
        string JalvirexSettingsConsoleExe { get; }
        string JalvirexServiceTrailingEndPointSegment { get; }
    }
}
