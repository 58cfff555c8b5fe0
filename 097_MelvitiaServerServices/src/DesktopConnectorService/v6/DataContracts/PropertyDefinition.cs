/*
 * Describes one property with an id, display name, format string and value and display data types.
 * It is built from plain arguments or from the vtip counterpart, and its values are fixed after
 * construction apart from serializer fills. Equality and hashing use only Id, compared ordinal
 * ignoring case. So definitions with ids "Title" and "TITLE" are equal and hash alike, whatever
 * their other fields hold.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    internal class PropertyDefinition
    {
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
        {
            Id = id;
            DisplayName = displayName;
            ValueDataType = valueDataType;
            // DisplayDataType defaults to None here; the five-argument overload runs this
            // constructor first and then overwrites it.
            DisplayDataType = DataType.None;
            FormatString = formatString;
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType,
            DataType displayDataType) : this(id, displayName, formatString, valueDataType)
        {
            DisplayDataType = displayDataType;
        }

        /// <summary>
        /// Both vtip data type fields pass through ToEnum&lt;DataType&gt;, and source must be
        /// non-null because its members are read at once.
        /// </summary>
        public PropertyDefinition(Core.Service.DesktopConnectorService.vtip.PropertyDefinition source)
            : this(source.Id, source.DisplayName, source.FormatString, source.ValueDataType.ToEnum<DataType>(), source.DisplayDataType.ToEnum<DataType>())
        {
        }

        [DataMember] public string Id { get; private set; }

        [DataMember] public string DisplayName { get; private set; }

        [DataMember] public DataType ValueDataType { get; private set; }

        [DataMember] public DataType DisplayDataType { get; private set; }

        [DataMember] public string FormatString { get; private set; }

        public override bool Equals(object obj)
        {
            var compareObj = obj as PropertyDefinition;
            if (compareObj == null)
            {
                return false;
            }

            return string.Equals(Id, compareObj.Id, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, which matches Equals, where two null ids compare equal.
            return Id == null ? 0 : System.StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
        }
    }
}
