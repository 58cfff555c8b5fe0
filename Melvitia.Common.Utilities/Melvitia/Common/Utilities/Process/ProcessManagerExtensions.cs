namespace Melvitia.Common.Utilities.Process;

public static class ProcessManagerExtensions
{
    /// <summary>Like TryGet, but leaves the variable as it was when the process is unknown.</summary>
    public static bool TryGet(this IProcessManager processManager, int processId, ref ProcessData processData)
    {
        if (processManager.TryGet(processId, out ProcessData found))
        {
            processData = found;
            return true;
        }

        return false;
    }
}
