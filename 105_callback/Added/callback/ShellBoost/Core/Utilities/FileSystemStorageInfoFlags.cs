namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum FileSystemStorageInfoFlags
    {
        None = 0,
        AlignedDevice = 0x1,
        PartitionAlignedOnDevice = 0x2,
        NoSeekPenalty = 0x4,
        Trim = 0x8,
        ByteAddressable = 0x10,
    }
}
