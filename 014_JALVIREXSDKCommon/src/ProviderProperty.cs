/*
 * Describes one provider property as a record whose equality and hash code depend only on Id, so
 * two instances with the same GUID but different names, descriptions or defaults compare equal.
 */
using JALVIREX.AddIns.Contracts;
using System;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// A provider property.
    /// </summary>
    public sealed record ProviderProperty : JALVIREX.Providers.Contracts.SDK.ISdkProviderProperty
    {
        public ProviderProperty(string Name, Guid Id, PropertyDataType PropertyData, string Description, bool IsPublic, bool ReadOnly, string DefaultValue, ProviderPropertyResult PropertyResult)
        {
            this.Name = Name;
            this.Id = Id;
            this.PropertyData = PropertyData;
            this.Description = Description;
            this.IsPublic = IsPublic;
            this.ReadOnly = ReadOnly;
            this.DefaultValue = DefaultValue;
            this.PropertyResult = PropertyResult;
        }

        public string Name { get; init; }
        public Guid Id { get; init; }
        public PropertyDataType PropertyData { get; init; }
        public string Description { get; init; }
        public bool IsPublic { get; init; }
        public bool ReadOnly { get; init; }
        public string DefaultValue { get; init; }
        public ProviderPropertyResult PropertyResult { get; init; }

        /// <summary>
        /// This explicit implementation lets the contract interface return the concrete result
        /// record typed as its interface.
        /// </summary>
        JALVIREX.Providers.Contracts.SDK.ISdkProviderPropertyResult JALVIREX.Providers.Contracts.SDK.ISdkProviderProperty.PropertyResult => this.PropertyResult;
        [Obsolete]
        private PropertyDataType DataType => PropertyData;

        /// <summary>
        /// Only Id is compared, and null returns false. For example, two records sharing a GUID but
        /// named "A" and "B" are equal.
        /// </summary>
        public bool Equals(ProviderProperty other)
        {
            if (other is null)
            {
                return false;
            }

            return other.Id.Equals(Id);
        }

        /// <summary>
        /// The hash uses Id alone to stay consistent with Equals, so hashed collections treat
        /// same-Id instances as one key.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
