using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IItemIconInformation : IItemAttribute
{
    FilePath IconPath { get; }
}
