using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityHintDispatcher
{
    event EventHandler<WorkspaceActivityEventArgs> WorkspaceActivity;
    void RecordMoveHint(IWorkspaceActivityMoveHint moveHint);
    void RecordHint(IWorkspaceActivityHint hint);
}
