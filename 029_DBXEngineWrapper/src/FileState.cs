/*
 * Records the outcome for each file in an update, which IErrorInfo.GetFileState reports.
 */
namespace DBXEngineWrapper
{
    public enum FileState
    {
        NotProcessed = 0,
        Updated,
        Failed,
        NoUpdateNeeded
    }
}
