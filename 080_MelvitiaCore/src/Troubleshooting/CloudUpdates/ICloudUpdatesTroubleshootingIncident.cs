using System;
using Autodesk.Common.IO;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    /// <summary>A cloud change that was not applied to the workspace.</summary>
    public interface ICloudUpdatesTroubleshootingIncident : ITroubleshootingIncident
    {
        FileSystemPath FullPath { get; }

        RemoteToLocalOperation Operation { get; }

        CloudUpdatesTroubleShootingIncidentReason Reason { get; }

        Exception? Exception { get; }
    }
}
