using System.Collections.Generic;

namespace JALVIREX.Core.OperationProperties
{
    /// <summary>
    /// Provides debug and error information.
    /// </summary>
    public interface IResultPropertiesDictionary
    {
        /// <summary>
        /// Gets a dictionary of ResultProperties.
        /// </summary>
        IDictionary<string, ProviderPropertyResult> ResultPropertiesDictionary
        {
            // Getter only, and results are keyed by string, so each key holds one
            // ProviderPropertyResult.
            get;
        }
    }
}
