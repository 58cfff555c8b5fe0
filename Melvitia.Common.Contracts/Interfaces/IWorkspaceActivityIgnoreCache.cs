using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityIgnoreCache
{
    bool CanSkipEvent(WorkspaceActivityEventArgs eventArgs);

    void SkipNextEvent(WorkspaceActivitySkipEvent skipEvent);

    void RemoveSkipNextEvent(WorkspaceActivitySkipEvent skipEvent);
}
