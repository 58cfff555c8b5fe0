using System;
using System.Collections.Generic;
using System.IO;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Implements server adp logger <see cref="IMC3"/>
    /// </summary>
    internal sealed class ServerAdpLogger : IMC3, IAdpLogger
    {
        /// <summary>
        /// Taken from the core logger once at construction; later changes to coreLogger.AdpLogger
        /// are not picked up.
        /// </summary>
        private readonly IAdpLogger _adpLogger;
        /// <summary>
        /// Holds opt-in state and the startup event source, while the calls below go to _adpLogger.
        /// </summary>
        private IAdpTelemetry _adpTelemetry;

        /// <summary>
        /// Initializes a new instance of <see cref="ServerAdpLogger"/>
        /// </summary>
        /// <param name="coreLogger">This core logger</param>
        public ServerAdpLogger(ICoreLogger coreLogger, IAdpTelemetry adpTelemetry)
        {
            // Neither argument is checked for null; a null coreLogger throws here, and a null
            // adpTelemetry throws later when IsActive or the event is used.
            _adpTelemetry = adpTelemetry;
            _adpLogger = coreLogger.AdpLogger;
        }

        /// <summary>
        /// Handlers are added to and removed from the telemetry object directly, so this class
        /// keeps no list of its own and unsubscribing must go through the same path.
        /// </summary>
        public event Action<AdpUtils.StartupInformation> StartupInformationLogged
        {
            add => _adpTelemetry.StartupInformationLogged += value;
            remove => _adpTelemetry.StartupInformationLogged -= value;
        }

        /// <summary>
        /// Reflects the user's opt-in state; the forwarding methods below do not check it before
        /// passing calls on.
        /// </summary>
        public bool IsActive => _adpTelemetry.IsUserOptedIn;

        /// <summary>
        /// Command logger
        /// </summary>
        /// <param name="commandName">Command name</param>
        /// <param name="commandSource">Command source</param>
        /// <param name="extProcessId">Source external process id</param>
        public void Command(string commandName, string commandSource, int extProcessId)
        {
            _adpLogger.Command(commandName, commandSource, extProcessId);
        }

        /// <summary>
        /// Command logger
        /// </summary>
        /// <param name="commandName">Command name</param>
        /// <param name="commandSource">Command source</param>
        /// <param name="incomingRequestData">Requests data</param>
        public void Command(string commandName, string commandSource, RequestData incomingRequestData)
        {
            _adpLogger.Command(commandName, commandSource, incomingRequestData);
        }

        /// <summary>
        /// Startup information step logger
        /// </summary>
        /// <param name="stepName">Startup step name</param>
        /// <param name="durationSeconds">duration</param>
        public void StartupInformationStep(string stepName, double durationSeconds)
        {
            _adpLogger.StartupInformationStep(stepName, durationSeconds);
        }

        /// <summary>
        /// Startup information logger
        /// </summary>
        /// <param name="failureSource">Startup step name</param>
        /// <param name="failureMessage">Optional parameter if startup was failed</param>
        public void StartupInformation(string failureSource, string failureMessage)
        {
            // Only this method uses a null-conditional call; every other method calls _adpLogger
            // directly and throws if it is null.
            _adpLogger?.StartupInformation(failureSource, failureMessage);
        }

        /// <summary>
        /// Backend ondemand connection logger
        /// </summary>
        /// <param name="providerType">Provider Type</param>
        /// <param name="providerDisplayName">Provider display name</param>
        public void ConnectionType(string providerType, string providerDisplayName)
        {
            _adpLogger.ConnectionType(providerType, providerDisplayName);
        }

        /// <summary>
        /// Loaded connector logger
        /// </summary>
        /// <param name="connectorType">Source connector type</param>
        /// <param name="connectorVersion">Connector version</param>
        /// <param name="fixedDrive">FixedDrive</param>
        public void LoadedConnector(string connectorType, string connectorVersion, string apiVersion,
            string fixedDrive)
        {
            // apiVersion is passed along unchanged between connectorVersion and fixedDrive, in the
            // same order the wrapped logger takes.
            _adpLogger.LoadedConnector(connectorType, connectorVersion, apiVersion, fixedDrive);
        }

        /// <summary>
        /// Connector crash logger
        /// </summary>
        /// <param name="connectorType">Connector type</param>
        /// <param name="connectorDisplayName">Connector Display Name</param>
        public void ConnectorCrash(string connectorType, string connectorDisplayName)
        {
            _adpLogger.ConnectorCrash(connectorType, connectorDisplayName);
        }


        /// <summary>
        /// Upload session logger
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="aveUploadSpeed">Average upload speed</param>
        /// <param name="filesNumber">Number of files</param>
        /// <param name="failedFilesNumber">Number of failed files</param>
        public void UploadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        {
            _adpLogger.UploadSession(sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);
        }

        /// <summary>
        /// Upload session file logger
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="uploadTime">Upload time</param>
        /// <param name="refCount">File referenced in number of files</param>
        /// <param name="fileSize">File size</param>
        /// <param name="fileExtension">File extension</param>
        public void UploadSessionFile(string sessionId, int uploadTime, int refCount, long fileSize,
            string fileExtension)
        {
            // refCount is the number of files that reference this file, not a retry count.
            _adpLogger.UploadSessionFile(sessionId, uploadTime, refCount, fileSize, fileExtension);
        }

        /// <summary>
        /// Download session logger
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="aveUploadSpeed">Average upload speed</param>
        /// <param name="filesNumber">Number of files</param>
        /// <param name="failedFilesNumber">Number of failed files</param>
        public void DownloadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        {
            // The speed argument carries the download average even though it is named
            // aveUploadSpeed.
            _adpLogger.DownloadSession(sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);
        }

        /// <summary>
        /// Download session file logger
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="uploadTime">Upload time</param>
        /// <param name="fileSize">File size</param>
        /// <param name="fileExtension">File extension</param>
        public void DownloadSessionFile(string sessionId, int uploadTime, long fileSize, string fileExtension)
        {
            // uploadTime here holds the download time, matching the name used by the wrapped
            // logger.
            _adpLogger.DownloadSessionFile(sessionId, uploadTime, fileSize, fileExtension);
        }

        /// <summary>
        /// ApiCall data
        /// </summary>
        /// <param name="apiCallInfo">Data to log</param>
        /// <param name="genType">Log Type</param>
        /// <param name="message">Optional Message</param>
        public void ApiCall(IAdpApiCallInfo apiCallInfo, GenericType genType, [System.ComponentModel.Localizable(false)] string message)
        {
            _adpLogger.ApiCall(apiCallInfo, genType, message);
        }

        /// <summary>
        ///  Generic lof of events on the server
        /// </summary>
        /// <param name="source">Log Source</param>
        /// <param name="category">Log Category</param>
        /// <param name="type">Log Type (Error, Info)</param>
        /// <param name="message">Log Message</param>
        /// <param name="properties">GenericProperties to log (if any)</param>
        public void LogGeneric(string source, string category, GenericType type, [System.ComponentModel.Localizable(false)] string message, GenericProperties properties)
        {
            _adpLogger.LogGeneric(source, category, type, message, properties);
        }
        
        /// <summary>
        /// Drives and their types enumerated
        /// </summary>
        /// <param name="drives">List of drives with information about their types using AdpDriveInformation</param>
        public void RefreshDrivesResult(IList<AdpDriveInformation> drives)
        {
            // The list is handed over without copying, so the caller should not change it after
            // this call.
            _adpLogger.RefreshDrivesResult(drives);
        }

        public void TrayGoingOffline(bool isForced, string reason)
        {
            _adpLogger.TrayGoingOffline(isForced, reason);
        }

        public void DragInData(DriveType sourceDriveType, string targetAddinName)
        {
            _adpLogger.DragInData(sourceDriveType, targetAddinName);
        }

        public void StartDependentWindowsServices(string result, double durationSeconds, string errorMessage)
        {
            _adpLogger.StartDependentWindowsServices(result, durationSeconds, errorMessage);
        }
    }
}
