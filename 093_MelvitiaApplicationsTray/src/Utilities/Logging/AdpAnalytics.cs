/*
 * Implements the analytics logger by forwarding each event to the static AdpUtils methods, adding
 * process details where a process id is involved. Command and ApiCall look up the calling process
 * in the process manager before logging. The RequestData overload of Command first records the
 * request through the request logger, then derives pass or fail from the request's error and
 * funnels into the full Command overload. The remaining methods pass their arguments through
 * unchanged.
 */
using System;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    public sealed class AdpAnalytics : IAdpLogger
    {
        private readonly IRequestLogger _requestLogger;
        private readonly IProcessManager _processManager;

        /// <summary>
        /// Both dependencies are stored as given; CoreLogger passes the same process manager here
        /// and to its request logger, so both work against one process table.
        /// </summary>
        public AdpAnalytics(IRequestLogger requestLogger, IProcessManager processManager)
        {
            _requestLogger = requestLogger;
            _processManager = processManager;
        }

        public void Command(string commandName, string commandSource, int extProcessId)
        {
            // Shorthand for a command with no result, message, duration or extra properties.
            Command(commandName, commandSource, extProcessId, null, null, null, null);
        }

        public void Command(string commandName, string commandSource, int extProcessId, CommandResult? result, string resultMessage, TimeSpan? duration, GenericProperties props)
        {
            // The found flag from TryGet is ignored; AdpUtils receives whatever TryGet assigns to
            // the out parameter, whether or not the id was known.
            ProcessData processData = null;
            _processManager.TryGet(extProcessId, out processData);

            AdpUtils.LogCommand(commandName, commandSource, processData, result, resultMessage, duration, props);
        }

        public void Command(string commandName, string commandSource, RequestData incomingRequestData)
        {
            // Runs first, even for a null request; RequestLogger's implementation returns early on
            // null.
            _requestLogger.Incoming(incomingRequestData);

            // A null request counts as Pass because the null-conditional yields a null
            // RequestError; any non-null RequestError makes it Fail.
            CommandResult resultForMethod = incomingRequestData?.RequestError == null ? CommandResult.Pass :CommandResult.Fail;

            string errorMessage = incomingRequestData?.RequestError?.Message;

            // Example: a null request is logged with process id -1, no error message and no
            // duration, so the process lookup is made for -1.
            Command(commandName, commandSource, incomingRequestData?.IdOfRequestingApplication ?? -1, resultForMethod, errorMessage, incomingRequestData?.Duration, null);
        }

        /// <summary>
        /// From here on most methods forward their arguments unchanged to the AdpUtils method of
        /// matching name, with no process lookup.
        /// </summary>
        public void StartupInformationStep(string stepName, double durationSeconds)
        {
            AdpUtils.LogStartupInformationStep(stepName, durationSeconds);
        }

        public void StartupInformation(string failureSource, string failureMessage)
        {
            AdpUtils.LogStartupInformation(failureSource, failureMessage);
        }

        public void ConnectionType(string providerType, string providerDisplayName)
        {
            AdpUtils.LogConnectionType(providerType, providerDisplayName);
        }

        public void LoadedConnector(string connectorType, string connectorVersion, string apiVersion, string fixedDrive)
        {
            AdpUtils.LogLoadedConnector(connectorType, connectorVersion, apiVersion, fixedDrive);
        }

        public void ConnectorCrash(string connectorType, string connectorDisplayName)
        {
            AdpUtils.LogConnectorCrash(connectorType, connectorDisplayName);
        }

        public void UploadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        {
            AdpUtils.LogUploadSession(sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);
        }

        public void UploadSessionFile(string sessionId, int uploadTime, int refCount, long fileSize, string fileExtension)
        {
            AdpUtils.LogUploadSessionFile(sessionId, uploadTime, refCount, fileSize, fileExtension);
        }

        public void DownloadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        {
            AdpUtils.LogDownloadSession(sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);
        }

        public void DownloadSessionFile(string sessionId, int uploadTime, long fileSize, string fileExtension)
        {
            AdpUtils.LogDownloadSessionFile(sessionId, uploadTime, fileSize, fileExtension);
        }

        public void LogGeneric(string source, string category, GenericType type, [System.ComponentModel.Localizable(false)] string message, GenericProperties properties)
        {
            AdpUtils.LogGeneric(source, category, type, message, properties);
        }

        public void ApiCall(IAdpApiCallInfo apiCallInfo, GenericType genType, [System.ComponentModel.Localizable(false)] string message)
        {
            // Same lookup as in Command, keyed by the call's CallingProcessId, with the found flag
            // again ignored.
            _processManager.TryGet(apiCallInfo.CallingProcessId, out ProcessData processData);
            AdpUtils.LogApiCall(apiCallInfo, genType, message, processData);
        }

        public void RefreshDrivesResult(System.Collections.Generic.IList<AdpDriveInformation> drives)
        {
            AdpUtils.RefreshDrivesResult(drives);
        }

        public void TrayGoingOffline(bool isForced, string reason)
        {
            AdpUtils.TrayGoingOffline(isForced, reason);
        }

        public void DragInData(System.IO.DriveType sourceDriveType, string targetAddinName)
        {
            AdpUtils.DragInData(sourceDriveType, targetAddinName);
        }

        public void StartDependentWindowsServices(string result, double durationSeconds, string errorMessage)
        {
            AdpUtils.StartDependentWindowsServices(result, durationSeconds, errorMessage);
        }
    }
}
