namespace Melvitia.Derivative.Workflows
{
    using Melvitia.Derivative.Workflows.Handlers;

    /// <summary>
    /// Null object pattern implementation of ITranslationWorkflowFactory.
    /// </summary>
    public sealed class NullTranslationWorkflowFactory : ITranslationWorkflowFactory
    {
        /// <summary>
        /// Always returns null, so every translation call made through it reports failure or error.
        /// </summary>
        public ITranslationWorkflowHandler? GetHandler(string? translationType)
        {
            return null;
        }
    }
}
