using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellIcon
{
    FilePath FullPath { get; }
    int Index { get; }
}
