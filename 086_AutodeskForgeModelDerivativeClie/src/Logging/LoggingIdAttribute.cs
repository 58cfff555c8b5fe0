namespace Autodesk.Forge.Model.Derivative.Client.Logging
{
    using System;
    using Autodesk.Extensions;

    /// <summary>
    /// Custom attribute for configuring Id for Logging Id Enum
    /// </summary>
    public sealed class LoggingIdAttribute : EventIdAttribute
    {
        /// <summary>
        /// Base event id of the model derivative log entries.
        /// </summary>
        public static readonly int ModelDerivativeId = 675187510;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">The value for the event</param>
        public LoggingIdAttribute(string value) 
            : base(ModelDerivativeId, value)
        {
        }
    }
}
