using System;
using System.ComponentModel;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides data for the <see cref="ShellNamespace.DataObjectMediumSet">DataObjectMediumSet</see> event.
    /// </summary>
    public class OnDemandDataMediumSetEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataMediumSetEventArgs">OnDemandDataMediumSetEventArgs</see> class.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="medium">The medium.</param>
        public OnDemandDataMediumSetEventArgs(OnDemandDataFormat format, OnDemandDataMedium medium)
        {
            // Both values are required, so handlers never see a null format or medium.
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            if (medium == null)
                throw new ArgumentNullException(nameof(medium));

            // Being a CancelEventArgs, a handler can set Cancel to reject the medium.
            Format = format;
            Medium = medium;
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        public OnDemandDataFormat Format { get; }

        /// <summary>
        /// Gets the new medium.
        /// </summary>
        public OnDemandDataMedium Medium { get; }
    }
}
