using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The shell thumbnail source settings of a legacy service: defaults until read from the app settings' strings.
    /// </summary>
    public sealed class WindowsShellThumbnailSourceCfg : IWindowsShellThumbnailSourceCfg
    {
        private readonly IWindowsShellThumbnailSourceCfg _cfg;

        public WindowsShellThumbnailSourceCfg() : this(null, null, null) { }

        private WindowsShellThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize)
            => _cfg = new JALVIREX.Providers.WindowsShellThumbnailSourceCfg(LegacyLogging.Instance, enabled, optimizedQuality, maxSize);

        public static WindowsShellThumbnailSourceCfg Construct(string enabled, string optimizedQuality, string maxSize)
            => new WindowsShellThumbnailSourceCfg(enabled, optimizedQuality, maxSize);

        public bool Enabled => _cfg.Enabled;
        public short OptimizedQuality => _cfg.OptimizedQuality;
        public short MaxSize => _cfg.MaxSize;
    }
}
