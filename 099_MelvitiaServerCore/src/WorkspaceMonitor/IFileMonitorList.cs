namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal interface IFileMonitorList
    {
    }
}
