// Stand-in for the EaseFilter filter driver SDK's NT status codes (the ones the callers test).
namespace EaseFilter.CommonObjects
{
    public static class NtStatus
    {
        public enum Status : uint
        {
            Success = 0x00000000,
        }
    }
}
