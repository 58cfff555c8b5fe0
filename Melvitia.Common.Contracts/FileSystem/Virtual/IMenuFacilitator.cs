using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IMenuFacilitator
{
    IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection);

    Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct);
}
