namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// The decisions the sign-in workflow asks for.
    /// </summary>
    internal interface ISignInWorkflowQuestions
    {
        bool ShouldExecuteWorkflow();
        bool ShouldShowProjectSelection();
        bool HasLoggedInUserChanged();
    }
}
