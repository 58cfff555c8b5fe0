/*
 * Describes a property column by id, display name, format string, and value and display data
 * types. The conversion constructor maps both types from the internal definition through ToEnum.
 * Instances compare and hash by Id alone, ignoring case, so definitions that differ only in other
 * fields count as the same.
 */
using System;
using System.Runtime.Serialization;
using TipPropertyDefinition = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class PropertyDefinition
    {
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
        {
            Id = id;
            DisplayName = displayName;
            ValueDataType = valueDataType;
            // Without a display type the shorter constructor sets DataType.None; the five-argument
            // constructor then overwrites it.
            DisplayDataType = DataType.None;
            FormatString = formatString;
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType)
            : this(id, displayName, formatString, valueDataType)
        {
            DisplayDataType = displayDataType;
        }

        public PropertyDefinition(TipPropertyDefinition source)
            : this(source.Id, source.DisplayName, source.FormatString, source.ValueDataType.ToEnum<DataType>(), source.DisplayDataType.ToEnum<DataType>())
        {
        }

        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string DisplayName { get; private set; }

        [DataMember]
        public DataType ValueDataType { get; private set; }

        [DataMember]
        public DataType DisplayDataType { get; private set; }

        [DataMember]
        public string FormatString { get; private set; }

        public override bool Equals(object obj)
        {
            // The as cast also accepts subclasses, and anything else, including null, gives false.
            PropertyDefinition pd = obj as PropertyDefinition;
            if (pd == null)
            {
                return false;
            }

            // Ordinal and case-insensitive: definitions with Ids "Size" and "SIZE" are equal even
            // with different display names; two null Ids are equal, a null and a non-null one are
            // not.
            return string.Equals(this.Id, pd.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes with the same case-insensitive comparer as Equals, so equal definitions share a
        /// bucket in a set or dictionary; a null Id hashes to zero.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Id);
        }
    }
}
