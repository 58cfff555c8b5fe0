namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal interface IMelvitiaWorkspaceMonitorFactory
    {
        IMelvitiaWorkspaceMonitor Create();
    }
}
