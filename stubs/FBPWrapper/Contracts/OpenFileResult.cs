// Stand-in for FBPWrapper.Contracts.OpenFileResult: outcome of opening an Inventor file's property storage.
namespace FBPWrapper.Contracts
{
    public enum OpenFileResult
    {
        Success,
        InventorOldVersionFormat,
        AccessViolation,
        AccessDenied,
        InvalidFile
    }
}
