using System;
using Autodesk.Common.IO;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    /// <summary>The cloud changes of a workspace that were not applied; tells when they change.</summary>
    public interface ICloudUpdatesTroubleshootingCategory : ITroubleshootingCategory, IDisposable
    {
        event EventHandler? IncidentsUpdated;

        FolderPath Workspace { get; }
    }
}
