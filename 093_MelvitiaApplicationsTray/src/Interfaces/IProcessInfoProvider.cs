namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// Adding this interface to flag that we need process level information to log, and since we can't pass anything in [App project] to use we need
    /// to add it to the [Common project] area so we set it in the [App project] class.
    /// </summary>
    public interface IProcessInfoProvider
    {
        /// <summary>
        /// Whether the current process is running elevated, reported for logging.
        /// </summary>
        bool IsExecutingProcessElevated { get; }
    }
}
