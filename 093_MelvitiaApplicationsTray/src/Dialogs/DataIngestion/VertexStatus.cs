namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// None means the file has not been checked yet.
    /// </summary>
    internal enum VertexStatus
    {
        None,
        Missing, // We did not (or have not yet) found the file.
        Resolved, // We found the file.
    }
}
