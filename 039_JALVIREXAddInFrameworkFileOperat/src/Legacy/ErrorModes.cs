using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// Flags of the Windows process error mode.
    /// </summary>
    [Flags]
    internal enum ErrorModes : uint
    {
        SEM_FAILCRITICALERRORS = 0x0001,
        SEM_NOGPFAULTERRORBOX = 0x0002
    }
}
