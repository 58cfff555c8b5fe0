using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Specifies the custom property key and other relevant data for custom properties.
    /// </summary>
    /// <param name="Supported">Gets or sets a value indicating whether this <see cref="CustomPropertyCfg" /> is supported to extract.</param>
    /// <param name="PropertySetId">The property setup guid.</param>
    /// <param name="DataTypes">The data type association to this custom property.</param>
    public sealed record CustomPropertyCfg(bool Supported,
                                           string PropertySetId,
                                           IEnumerable<DataTypeEnum> DataTypes) : ICustomPropertyCfg;
}
