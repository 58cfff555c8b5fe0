using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityIgnoreCache
{
    bool CanSkipEvent(WorkspaceActivityEventArgs eventArgs);
    void SkipNextEvent(WorkspaceActivitySkipEvent skipEvent);
    void RemoveSkipNextEvent(WorkspaceActivitySkipEvent skipEvent);
}
