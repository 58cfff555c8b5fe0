/*
 * Defines a property column by id, display name, format string, value data type and display data
 * type, built directly or from a tip PropertyDefinition. Equality and hashing use only Id,
 * ignoring case, so two definitions that differ in any other field still compare equal.
 */
using System;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class PropertyDefinition
    {
        /// <summary>
        /// DisplayDataType starts as DataType.None; the five-argument constructor chains here and
        /// then replaces it.
        /// </summary>
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
        {
            Id = id;
            DisplayName = displayName;
            ValueDataType = valueDataType;
            DisplayDataType = DataType.None;
            FormatString = formatString;
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType) : this(id, displayName, formatString, valueDataType)
        {
            DisplayDataType = displayDataType;
        }

        /// <summary>
        /// Both data types go through ToEnum, so the tip display type replaces the None default.
        /// </summary>
        public PropertyDefinition(tip::PropertyDefinition source)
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
            // Null and objects that are not a PropertyDefinition give false. Two null Ids count as
            // equal because string.Equals treats null and null as equal, while a null Id and "x"
            // do not.
            var other = obj as PropertyDefinition;
            if (other == null)
            {
                return false;
            }
            return string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes Id ignoring case, so "Size" and "SIZE" compare equal and hash alike, as
        /// hash-based collections rely on; a null Id hashes to zero.
        /// </summary>
        public override int GetHashCode()
        {
            return Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
        }
    }
}
