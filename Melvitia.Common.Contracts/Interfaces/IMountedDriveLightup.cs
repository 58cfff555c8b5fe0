using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMountedDriveLightup
{
    Task StartAsync(IDriveMounter driveMounter, FolderPath workspaceParentFolder, CancellationToken ct);
}
