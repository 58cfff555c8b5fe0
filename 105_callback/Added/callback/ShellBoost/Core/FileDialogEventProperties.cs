namespace callback.ShellBoost.Core
{
    [global::System.Flags]
    public enum FileDialogEventProperties
    {
        Default = 0,
        Modal = 0x1,
        AllowEmptyOutput = 0x2,
        All = 0x3,
    }
}
