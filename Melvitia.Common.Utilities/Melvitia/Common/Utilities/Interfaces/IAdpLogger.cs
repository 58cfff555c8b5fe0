using System.Collections.Generic;
using System.IO;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IAdpLogger
{
    void Command(string commandName, string commandSource, int adpProcessId);

    void Command(string commandName, string commandSource, RequestData incomingRequestData);

    void StartupInformationStep(string stepName, double durationSeconds);

    void StartupInformation(string failureSource, string failureMessage);

    void ConnectionType(string providerType, string providerDisplayName);

    void LoadedConnector(string connectorType, string connectorVersion, string apiVersion, string fixedDrive);

    void ConnectorCrash(string connectorType, string connectorDisplayName);

    void UploadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber);

    void UploadSessionFile(string sessionId, int uploadTime, int refCount, long fileSize, string fileExtension);

    void DownloadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber);

    void DownloadSessionFile(string sessionId, int uploadTime, long fileSize, string fileExtension);

    void ApiCall(IAdpApiCallInfo apiCallInfo, GenericType genType, string message);

    void LogGeneric(string source, string category, GenericType type, string message, GenericProperties properties);

    void RefreshDrivesResult(IList<AdpDriveInformation> drives);

    void TrayGoingOffline(bool isForced, string reason);

    void DragInData(DriveType sourceDriveType, string targetAddinName);

    void StartDependentWindowsServices(string result, double durationSeconds, string errorMessage);
}
