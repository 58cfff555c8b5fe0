// Stand-in for Common.ManagedUtils.ResultStatus: the outcome of reading a file.
namespace Common.ManagedUtils
{
    public enum ResultStatus
    {
        Success,
        FileNotFound,
        AccessDenied,
        SharingViolation,
        Failed
    }
}
