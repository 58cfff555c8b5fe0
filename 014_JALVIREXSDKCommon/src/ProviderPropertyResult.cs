/*
 * Records the result property an operation reports, giving its name, data type and whether it is
 * global. Equality is the record's value comparison of Name, PropertyData and IsGlobal, unlike
 * ProviderProperty's Id-only rule.
 */
using JALVIREX.AddIns.Contracts;
using System;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// A provider property result.
    /// </summary>
    public sealed record ProviderPropertyResult : JALVIREX.Providers.Contracts.SDK.ISdkProviderPropertyResult
    {
        public ProviderPropertyResult(string Name, PropertyDataType PropertyData, bool IsGlobal)
        {
            this.Name = Name;
            this.PropertyData = PropertyData;
            this.IsGlobal = IsGlobal;
        }

        public string Name { get; init; }
        public PropertyDataType PropertyData { get; init; }
        public bool IsGlobal { get; init; }

        [Obsolete]
        private PropertyDataType DataType => PropertyData;
    }
}
