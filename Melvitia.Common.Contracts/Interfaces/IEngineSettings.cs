using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IEngineSettings
{
    string SyncRootPath { get; }

    bool UseDriveLevelFileSystemWatcher { get; }
}
