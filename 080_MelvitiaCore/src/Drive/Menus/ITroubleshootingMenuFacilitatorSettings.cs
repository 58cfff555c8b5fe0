namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// Settings used by the troubleshooting menu facilitator.
    /// </summary>
    public interface ITroubleshootingMenuFacilitatorSettings
    {
        /// <summary>
        /// Gets the drive type used by the troubleshooting menu facilitator.
        /// </summary>
        string DriveType { get; }

        /// <summary>
        /// Gets the workspace location used by the troubleshooting menu facilitator.
        /// </summary>
        string WorkspaceLocation { get; }
    }
}
