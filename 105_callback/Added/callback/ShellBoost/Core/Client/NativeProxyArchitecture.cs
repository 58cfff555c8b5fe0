namespace callback.ShellBoost.Core.Client
{
    public enum NativeProxyArchitecture
    {
        Invalid = 0,
        AnyCpu = 1,
        x86 = 2,
        x64 = 3,
        arm64 = 4,
    }
}
