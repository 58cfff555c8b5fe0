namespace Melvitia.Server.Core.PendingTasks
{
    internal interface IPendingTaskTestWatcher
    {
    }
}
