using System;
using System.ComponentModel;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides information for the <see cref="OnDemandDataObject.QueryData" /> event.
    /// </summary>
    public class OnDemandDataQueryDataEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataQueryDataEventArgs"/> class.
        /// </summary>
        /// <param name="format">The format being queried.</param>
        public OnDemandDataQueryDataEventArgs(OnDemandDataFormat format)
        {
            // Rejecting null lets handlers rely on Format always being set.
            if (format == null) throw new ArgumentNullException(nameof(format));

            Format = format;
        }

        /// <summary>
        /// The format being queried.
        /// </summary>
        public OnDemandDataFormat Format { get; }
    }
}
