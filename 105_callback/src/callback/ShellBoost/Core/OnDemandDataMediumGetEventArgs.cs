using System;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides data for the <see cref="OnDemandDataFormat">OnDemandDataFormat</see>
    /// <see cref="OnDemandDataFormat.MediumGet">MediumGet</see> event.
    /// </summary>
    public class OnDemandDataMediumGetEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataMediumGetEventArgs">OnDemandDataMediumGetEventArgs</see> class.
        /// </summary>
        /// <param name="dataObject">The <see cref="OnDemandDataObject">OnDemandDataObject</see>.</param>
        /// <param name="format">The format.</param>
        public OnDemandDataMediumGetEventArgs(OnDemandDataObject dataObject, OnDemandDataFormat format)
        {
            // Both arguments are required. Handlers can rely on DataObject and Format being
            // non-null.
            if (dataObject == null)
                throw new ArgumentNullException(nameof(dataObject));
            if (format == null)
                throw new ArgumentNullException(nameof(format));

            DataObject = dataObject;
            Format = format;
        }

        /// <summary>
        /// Gets the <see cref="OnDemandDataObject">OnDemandDataObject</see>.
        /// </summary>
        public OnDemandDataObject DataObject { get; }

        /// <summary>
        /// Gets the format.
        /// </summary>
        public OnDemandDataFormat Format { get; }

        /// <summary>
        /// Gets or sets the new medium.
        /// </summary>
        public OnDemandDataMedium Medium
        {
            // This starts as null. A handler sets it to supply data, and leaving it null means no
            // data for this format.
            get;
            set;
        }
    }
}
