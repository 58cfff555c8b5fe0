// Stand-in for System.AddIn.Hosting.Platform: the bitness an external add-in process runs with.
namespace System.AddIn.Hosting
{
    [Serializable]
    public enum Platform
    {
        Host = 0,
        AnyCpu = 1,
        X86 = 2,
        X64 = 3,
        ARM = 4,
    }
}
