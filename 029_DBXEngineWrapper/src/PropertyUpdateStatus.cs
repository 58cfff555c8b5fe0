/*
 * Reports the write outcome for each property, with the same member names and values as FileState.
 */
namespace DBXEngineWrapper
{
    public enum PropertyUpdateStatus
    {
        NotProcessed = 0,
        Updated,
        Failed,
        NoUpdateNeeded
    }
}
