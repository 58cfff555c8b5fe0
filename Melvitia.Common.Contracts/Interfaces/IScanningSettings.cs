using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IScanningSettings
{
    bool UseScanning { get; }

    bool ClearInSyncOnFileModify { get; }
}
