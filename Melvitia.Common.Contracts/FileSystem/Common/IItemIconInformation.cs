using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IItemIconInformation
{
    FilePath IconPath { get; }
}
