using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Interface for operation provider properties.
    /// </summary>
    public interface IOperationProviderProperties
    {
        /// <summary>
        /// Gets operation provider properties.
        /// </summary>
        IEnumerable<IProviderProperty> ProviderProperties { get; }
    }
}
