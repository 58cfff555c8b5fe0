namespace Melvitia.Core
{
    /// <summary>
    /// Settings used by the workspace scanner analytics recorder.
    /// </summary>
    internal interface IWorkspaceScannerAnalyticsSettings
    {
        /// <summary>
        /// Gets the feature flag for analytics.
        /// </summary>
        /// <returns>The analytics feature flag string.</returns>
        string GetWorkspaceScannerAnalyticsFeatureFlagString();
    }
}
