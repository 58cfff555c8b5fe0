namespace Melvitia.ShellBoost.Properties
{
    /// <summary>
    /// Texts the namespace extension shows.
    /// </summary>
    internal static class Resources
    {
        /// <summary>Shown by Explorer when the drive's server does not answer; {0} is the drive name.</summary>
        internal static string IpcErrorText => "{0} is not available. Make sure the application is running.";
    }
}
