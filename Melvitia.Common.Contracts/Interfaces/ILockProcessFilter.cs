using System.Diagnostics;
using System.Text;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockProcessFilter
{
    bool ShouldTrackProcess(int processId, out string? processPath);
}
