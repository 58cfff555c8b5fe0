using System;

namespace Melvitia.Server.Core.PendingTasks
{
    internal interface IPendingTaskTestWatcher : IDisposable
    {
    }
}
