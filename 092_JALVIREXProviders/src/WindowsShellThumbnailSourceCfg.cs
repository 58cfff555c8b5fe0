using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Settings of the thumbnail taken from the Windows shell; the same settings as the file
    /// thumbnail source, without scale-up.
    /// </summary>
    public sealed class WindowsShellThumbnailSourceCfg : BaseThumbnailSourceCfg, IWindowsShellThumbnailSourceCfg
    {
        public WindowsShellThumbnailSourceCfg(ILogging logging, string enabled, string optimizedQuality, string maxSize)
            : base(logging, enabled, true, optimizedQuality, -1, maxSize, -1)
        {
        }
    }
}
