using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IMenuOption
{
    string DisplayName { get; }
    string Id { get; }
    bool IsChecked { get; }
}
