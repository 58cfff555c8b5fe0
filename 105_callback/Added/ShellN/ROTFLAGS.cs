namespace ShellN
{
    [global::System.Flags]
    public enum ROTFLAGS
    {
        ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1,
        ROTFLAGS_ALLOWANYCLIENT = 0x2,
    }
}
