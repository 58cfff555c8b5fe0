using System;
using Autodesk.DM.Wip.Operations;
using Melvitia.Connector.Forge.Common.Throttling;

namespace Melvitia.Connector.Forge.Common.Settings
{
    /// <summary>
    /// The service addresses and transfer limits the connector reads from its settings.
    /// </summary>
    public interface IServerSettings
    {
        ServiceNames? ForceServiceFailures { get; }

        ServerSettings.FusionEnvironment FusionDriveEnvironment { get; }

        ServerSettings.ServerEnvironment Environment { get; }

        Uri WipUri { get; }

        Uri A360Uri { get; }

        Uri DerivativeUri { get; }

        string ApigeeUri { get; }

        string OxygenUri { get; }

        string A360BrowserUri { get; set; }

        string AutodeskDriveBrowserUriPrefix { get; }

        string OssUri { get; }

        string DirectS3ApiBase { get; }

        string DirectS3ApiPath { get; }

        string FusionHubUri { get; set; }

        string DriveMicroserviceUri { get; }

        int UploadChunkSizeBytes { get; }

        int Timeout { get; }

        int OssThreads { get; }

        int MaxUploadTimeoutSeconds { get; }

        int MaxUploadRetry { get; }

        bool AllowUploadUnderRoot { get; }

        string BlockUploadFileExtensions { get; }

        int HubRefreshInterval { get; }

        string SwitchEnvironmentExe { get; }

        int? SystemNetServicePointManagerDefaultConnectionLimit { get; }

        IThrottlingSettings ThrottlingSettings { get; }
    }
}
