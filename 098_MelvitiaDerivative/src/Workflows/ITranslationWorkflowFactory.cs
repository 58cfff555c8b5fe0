namespace Melvitia.Derivative.Workflows
{
    using Melvitia.Derivative.Workflows.Handlers;

    /// <summary>
    /// Finds the workflow that makes a translation type; null when none does.
    /// </summary>
    public interface ITranslationWorkflowFactory
    {
        ITranslationWorkflowHandler? GetHandler(string? translationType);
    }
}
