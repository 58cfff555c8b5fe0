using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The file thumbnail source settings of a legacy service: defaults until read from the app settings' strings.
    /// </summary>
    public sealed class FileThumbnailSourceCfg : IFileThumbnailSourceCfg
    {
        private readonly IFileThumbnailSourceCfg _cfg;

        public FileThumbnailSourceCfg() : this(null, null, null, null) { }

        private FileThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize, string allowScaleUp)
            => _cfg = new JALVIREX.Providers.FileThumbnailSourceCfg(LegacyLogging.Instance, enabled, optimizedQuality, maxSize, allowScaleUp);

        public static FileThumbnailSourceCfg Construct(string enabled, string optimizedQuality, string maxSize, string allowScaleUp)
            => new FileThumbnailSourceCfg(enabled, optimizedQuality, maxSize, allowScaleUp);

        public bool Enabled => _cfg.Enabled;
        public short OptimizedQuality => _cfg.OptimizedQuality;
        public short MaxSize => _cfg.MaxSize;
        public bool AllowScaleUp => _cfg.AllowScaleUp;
    }
}
