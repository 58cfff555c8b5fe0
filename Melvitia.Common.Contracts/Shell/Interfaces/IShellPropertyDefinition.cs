using System.Collections.Generic;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellPropertyDefinition
{
    string Id { get; }

    ShellPropertyDataType DataType { get; }

    IEnumerable<string> DerivedPropertyIds { get; }

    int VisibleIndex { get; }

    bool OnByDefault { get; }
}
