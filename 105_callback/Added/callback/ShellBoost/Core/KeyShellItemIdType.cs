namespace callback.ShellBoost.Core
{
    public enum KeyShellItemIdType : byte
    {
        Unspecified = 0,
        String = 1,
        Guid = 2,
        Byte = 3,
        SByte = 4,
        Int16 = 5,
        UInt16 = 6,
        Int32 = 7,
        UInt32 = 8,
        Int64 = 9,
        UInt64 = 10,
        IntPtr = 11,
    }
}
