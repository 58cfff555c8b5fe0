namespace Melvitia.Server.Core.Service.ShellIntegration
{
    internal interface IShellNotifier
    {
    }
}
