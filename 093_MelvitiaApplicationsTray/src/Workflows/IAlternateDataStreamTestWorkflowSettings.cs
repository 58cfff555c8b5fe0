namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Settings of the alternate data stream test run at startup.
    /// </summary>
    public interface IAlternateDataStreamTestWorkflowSettings
    {
        string WorkspaceLocation { get; }
    }
}
