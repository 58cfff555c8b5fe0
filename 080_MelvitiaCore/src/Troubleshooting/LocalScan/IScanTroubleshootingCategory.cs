using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>The items a local scan could not sync, which the user can have fixed.</summary>
    public interface IScanTroubleshootingCategory : ITroubleshootingCategory, IDisposable
    {
        event EventHandler WorkspaceModified;

        FolderPath Workspace { get; }

        IEnumerable<IScanTroubleshootingIncident> ScanIncidents { get; }

        Task FixIncidentsAsync();
    }
}
