using System;

namespace JALVIREX.Core.Configuration.Currencies
{
    /// <summary>
    /// An enum to provider options for how to read properties.
    /// </summary>
    [Flags]
    public enum PropertyOptions
    {
        /// <summary>
        /// All the properties - Public + privare.
        /// </summary>
        All = 0,

        /// <summary>
        /// Public properties - can be written by the UI.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Private properties - cannot be written by the UI.
        /// </summary>
        Private = 2,

        /// <summary>
        /// Properties that are read only for the job.
        /// </summary>
        ReadOnly = 4,

        /// <summary>
        /// Properties that are writable for the job.
        /// </summary>
        Writable = 8
    }
}
