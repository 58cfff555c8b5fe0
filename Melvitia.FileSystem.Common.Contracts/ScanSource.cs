namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>What started a scan of the workspace on disk.</summary>
    public enum ScanSource
    {
        /// <summary>The engine's own scans (start-up, scan jobs).</summary>
        Automatic,

        /// <summary>The user's scan-now command.</summary>
        ScanNowCommand,

        /// <summary>A scan on behalf of every source, as the troubleshooter runs it.</summary>
        All
    }
}
