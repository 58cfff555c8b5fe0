using System;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Hands tasks started by the sign-in workflow back to its launcher.
    /// </summary>
    public interface ISignInWorkflowLauncherCallback
    {
        Action<Task> ProcessTask { get; }
    }
}
