using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityHintDispatcherHelper
{
    void ProcessFileSystemNotification(IWorkspaceActivityHint hint, Action legacyAction);

    void ProcessFileSystemNotification(Action legacyAction);

    void ProcessFileSystemNotification(IWorkspaceActivityMoveHint moveHint, Action legacyAction);

    void Shutdown();
}
