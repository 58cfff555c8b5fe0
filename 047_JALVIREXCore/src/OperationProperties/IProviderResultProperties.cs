using System.Collections.Generic;

namespace JALVIREX.Core.OperationProperties
{
    /// <summary>
    /// Provides debug and error information.
    /// </summary>
    public interface IProviderResultProperties
    {
        /// <summary>
        /// Gets the list of ResultProperties.
        /// </summary>
        IList<ProviderPropertyResult> ResultProperties
        {
            // Getter only, so the list cannot be replaced through this interface.
            get;
        }
    }
}
