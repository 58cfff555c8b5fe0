using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityHintDispatcherHelper
{
    void ProcessFileSystemNotification(IWorkspaceActivityHint hint, Action legacyAction);
    void Shutdown();
}
