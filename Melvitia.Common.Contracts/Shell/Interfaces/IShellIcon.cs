using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellIcon
{
    FilePath FullPath { get; }

    int Index { get; }
}
