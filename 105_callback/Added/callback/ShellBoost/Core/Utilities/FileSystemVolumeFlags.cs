namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum FileSystemVolumeFlags
    {
        None = 0,
        CaseSensitiveSearch = 0x1,
        CasePreservedNames = 0x2,
        UnicodeOnDisk = 0x4,
        PersistentAcls = 0x8,
        FileCompression = 0x10,
        VolumeQuotas = 0x20,
        SupportsSparseFiles = 0x40,
        SupportsReparsePoints = 0x80,
        SupportsRemoteStorage = 0x100,
        VolumeIsCompressed = 0x8000,
        SupportsObjectIds = 0x10000,
        SupportsEncryption = 0x20000,
        NamedStreams = 0x40000,
        ReadOnlyVolume = 0x80000,
        SequentialWriteOnce = 0x100000,
        SupportsTransactions = 0x200000,
        SupportsHardLinks = 0x400000,
        SupportsExtendedAttributes = 0x800000,
        SupportsOpenByFileId = 0x1000000,
        SupportsUsnJournal = 0x2000000,
    }
}
