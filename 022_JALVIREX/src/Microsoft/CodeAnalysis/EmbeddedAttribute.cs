using System;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Internal and sealed, so it cannot be used or extended outside this assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the EmbeddedAttribute class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
