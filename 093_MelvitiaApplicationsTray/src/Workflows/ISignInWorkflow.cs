using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// The steps run after a sign-in; ExecuteWorkflow's result tells whether the login may go on.
    /// </summary>
    internal interface ISignInWorkflow
    {
        Task<bool> ExecuteWorkflow(ISignInWorkflowLauncherCallback taskProcessingCallback);
        void ShowSelectProjectsDialog();
        void CloseAllDialogs();
    }
}
