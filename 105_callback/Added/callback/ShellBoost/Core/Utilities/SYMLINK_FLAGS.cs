namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum SYMLINK_FLAGS
    {
        SYMLINK_FLAG_NONE = 0,
        SYMLINK_FLAG_DIRECTORY = 0x1,
        SYMLINK_FLAG_ALLOW_UNPRIVILEGED_CREATE = 0x2,
    }
}
