namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Validations to test various combinations of EaseFilter outcomes.
    /// No release configuration should do anything with this.
    /// </summary>
    public interface IDebugOnlyEaseFilterValidation
    {
        /// <summary>
        /// Show a warning if in debug mode and conditions hit for testing various failure scenarios.
        /// </summary>
        void ShowDebugOnlyEaseFilterWarningWhenApplicable();
    }
}
