using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IMenuOption
{
    string DisplayName { get; }

    string Id { get; }

    bool IsChecked { get; }
}
