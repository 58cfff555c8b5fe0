using System;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// BaseThumbnailSourceCfg contains the base thumbnailSource configuration and the needed methods
    /// If user specify a value it gets used if not the default value.
    /// </summary>
    public abstract class BaseThumbnailSourceCfg : IBaseThumbnailSourceCfg
    {
        private readonly ILogging _logging;

        /// <summary>
        /// Gets a value indicating whether the enabled? 
        /// </summary>
        public bool Enabled { get; }

        /// <summary>
        /// Gets the optimized quality.
        /// </summary>
        public short OptimizedQuality { get; }

        /// <summary>
        /// Gets the maximum size.
        /// </summary>
        public short MaxSize { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseThumbnailSourceCfg"/> class.
        /// </summary>
        /// <param name="logging">The logging.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        /// <param name="defaultEnabled">if set to <c>true</c> [default enabled].</param>
        /// <param name="optimizedQuality">The optimized quality.</param>
        /// <param name="defaultOptimizedQuality">The default optimized quality.</param>
        /// <param name="maxSize">Size of the maximum.</param>
        /// <param name="defaultMaxSize">Default size of the maximum.</param>
        /// <exception cref="System.ArgumentNullException">logging</exception>
        protected BaseThumbnailSourceCfg(ILogging logging,
                                         string enabled, bool defaultEnabled,
                                         string optimizedQuality, short defaultOptimizedQuality,
                                         string maxSize, short defaultMaxSize)
        {
            // Defaults are assigned first so that any setting left blank or failing to parse falls
            // back to them.
            this._logging = logging ?? throw new ArgumentNullException(nameof(logging));
            this.Enabled = defaultEnabled;
            this.OptimizedQuality = defaultOptimizedQuality;
            this.MaxSize = defaultMaxSize;

            try
            {
                // A blank string keeps the default; text that is not "true" or "false" throws and
                // lands in the catch below.
                if (!string.IsNullOrWhiteSpace(enabled))
                {
                    this.Enabled = Convert.ToBoolean(enabled);
                }

                // Quality and size are read only while enabled, so with Enabled false both keep
                // their defaults whatever the strings hold.
                if (this.Enabled)
                {
                    if (!string.IsNullOrWhiteSpace(optimizedQuality))
                    {
                        this.OptimizedQuality = Convert.ToInt16(optimizedQuality);
                    }

                    if (!string.IsNullOrWhiteSpace(maxSize))
                    {
                        // A value outside the short range, such as "40000", throws an
                        // OverflowException and disables the source.
                        this.MaxSize = Convert.ToInt16(maxSize);
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse failure disables the source entirely, though a quality already parsed
                // before the failure is kept.
                this.Enabled = false;
                this._logging.LogError(e.ToString());
            }

            // These virtual hooks run inside the base constructor, so an override sees its own
            // class fields still unset by that class's constructor.
            this.OptimizedQuality = this.AdjustOptimizedQualityDuringConstruction();
            this.MaxSize = this.AdjustMaxSizeDuringConstruction();
        }

        /// <summary>
        /// Adjust the OptimizedQuality during construction.
        /// </summary>
        /// <returns></returns>
        protected virtual short AdjustOptimizedQualityDuringConstruction()
        {
            return this.OptimizedQuality;
        }

        /// <summary>
        /// Adjust the MaxSize during construction.
        /// </summary>
        /// <returns></returns>
        protected virtual short AdjustMaxSizeDuringConstruction()
        {
            return this.MaxSize;
        }
    }
}
