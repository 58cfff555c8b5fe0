namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum FinalPathOptions
    {
        FILE_NAME_NORMALIZED = 0,
        VOLUME_NAME_DOS = 0,
        VOLUME_NAME_GUID = 0x1,
        VOLUME_NAME_NT = 0x2,
        VOLUME_NAME_NONE = 0x4,
        FILE_NAME_OPENED = 0x8,
    }
}
