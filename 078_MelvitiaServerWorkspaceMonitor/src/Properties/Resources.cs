namespace Melvitia.Server.WorkspaceMonitor.Properties
{
    /// <summary>
    /// The workspace monitor's message texts.
    /// </summary>
    internal static class Resources
    {
        internal static string PrepareFilesForOpen =>
            "Error notifying Autodesk File System Monitor Service of files to prepare for open.  See inner exception for details.";
    }
}
