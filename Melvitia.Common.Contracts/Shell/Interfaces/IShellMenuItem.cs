using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellMenuItem
{
    string Name { get; }

    string Id { get; }

    bool IsDefault { get; }

    bool IsChecked { get; }

    bool IsEnabled { get; }

    bool IsBeginningOfGroup { get; }

    IShellMenuItem[] ChildMenus { get; }
}
