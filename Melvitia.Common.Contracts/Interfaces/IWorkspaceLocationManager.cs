using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceLocationManager
{
    string WorkspacePath { get; }

    bool IsAdminOverride { get; }

    string PendingWorkspaceLocation { get; set; }

    Task<WorkspaceLocationChangeResult> ProcessWorkspaceLocationChangeIfNecessaryAsync(bool hasPendingActions, bool isOffline);

    WorkspaceLocationChangeResultEnum? CanChangeLocation(bool hasPendingActions, bool isOffline);

    Task<WorkspaceLocationChangeResult> SetPendingWorkspaceLocationIfValidAsync(string path);

    string? CheckForAndFixLeftoverWorkspace();

    string CreatePathForArchivedWorkspace(string? path = null);
}
