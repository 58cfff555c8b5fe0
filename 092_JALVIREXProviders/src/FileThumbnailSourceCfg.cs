using System;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Class that implements the configuration information necessary for thumbnail service to obtain the thumbnail from a file
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public sealed class FileThumbnailSourceCfg : BaseThumbnailSourceCfg, IFileThumbnailSourceCfg
    {
        /// <summary>
        /// Constructs a new file thumbnail source configuration
        /// </summary>
        /// <param name="logging">Logging to log messages</param>
        /// <param name="enabled">Whether or not the thumbnail download will attempt to be obtained from this source</param>
        /// <param name="optimizedQuality">The quality of the thumbnail if retrieved</param>
        /// <param name="maxSize">The maximum size of the thumbnail</param>
        /// <param name="allowScaleUp">Whether to scale up the thumbnail if it isn't big enough</param>
        public FileThumbnailSourceCfg(ILogging logging, string enabled, string optimizedQuality, string maxSize, string allowScaleUp)
            : base(logging, enabled, true, optimizedQuality, -1, maxSize, -1)
        {
            // Empty or whitespace means false; any other text must parse as a boolean or
            // Convert.ToBoolean throws a FormatException.
            AllowScaleUp = !string.IsNullOrWhiteSpace(allowScaleUp) && Convert.ToBoolean(allowScaleUp);
        }

        /// <inheritdoc />
        protected override short AdjustOptimizedQualityDuringConstruction()
        {
            // Quality outside 1 to 100 becomes -1; for example 0 or 150 both give -1, and 75 stays
            // 75.
            if (OptimizedQuality >= 1 && OptimizedQuality <= 100)
                return OptimizedQuality;
            return -1;
        }

        /// <inheritdoc />
        protected override short AdjustMaxSizeDuringConstruction() =>
            MaxSize < 10 ? (short)-1 : MaxSize > 256 ? (short)256 : MaxSize;

        /// <inheritdoc />
        public bool AllowScaleUp { get; }
    }
}
