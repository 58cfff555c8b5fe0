using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Checks the workspaces for unsupported paths at startup.
    /// </summary>
    internal interface IStartupUnsupportedPathsCheckWorkflowLauncher
    {
        Task LaunchWorkflow(CancellationToken cancellationToken);
    }
}
