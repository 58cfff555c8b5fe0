namespace callback.ShellBoost.Core
{
    [global::System.Flags]
    public enum ServerStopOptions
    {
        None = 0,
        WaitForCallsToComplete = 0x1,
    }
}
