/*
 * Holds the success flag and message of one operation; both are set once in the constructor and
 * then read-only.
 */
namespace FRMWrapperUtils
{
    using FRMWrapperUtils.Contracts;

    internal sealed class FileReferenceOperationResult : IFileReferenceOperationResult
    {
        public FileReferenceOperationResult(bool success, string message)
        {
            this.Success = success;
            this.Message = message;
        }

        public bool Success { get; }

        public string Message { get; }
    }
}
