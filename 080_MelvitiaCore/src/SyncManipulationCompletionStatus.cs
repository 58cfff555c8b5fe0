/*
 * Holds an immutable sync manipulation result: a success flag and an optional message, null by
 * default.
 */
namespace Melvitia.Core
{
    public class SyncManipulationCompletionStatus
    {
        public SyncManipulationCompletionStatus(bool success, string message = null)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }
    }
}
