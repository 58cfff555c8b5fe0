namespace JALVIREX.Common.Utils
{
    /// <summary>How a client reaches the file-operation service.</summary>
    public enum JALVIREXServiceStartMode
    {
        Direct,
        SelfHosted,
        CustomHosted,
        WindowsService,
        Console
    }
}
