using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>Mounts a drive for each enabled remote file system the signed-in user is entitled to.</summary>
public interface IMountedDriveLightup
{
    Task StartAsync(IDriveMounter driveMounter, FolderPath workspaceParentFolder, CancellationToken ct);

    Task LightupAsync(CancellationToken ct);
}
