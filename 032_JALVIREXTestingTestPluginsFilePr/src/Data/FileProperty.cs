using System.Collections.Generic;
using System.Linq;
using Autodesk.PresentationCore;
using JALVIREX.Service.Contracts;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Data;

namespace JALVIREX.Testing.TestPlugins.FileProperties.Data
{
    /// <summary>
    /// One row of the properties grid: a property a provider read from the loaded file. Two rows
    /// are the same property when their id, set id and data type match.
    /// </summary>
    public class FileProperty : NotifyPropertyChangedAbstractBase, IPluginViewData
    {
        private object m_Value;
        private bool m_IsSelected;
        private StatusEnum m_Status;

        public FileProperty(Service.Contracts.FileProperty property, string providerName)
        {
            PropId = property.PropId;
            PropSetId = property.PropSetId;
            PropDataType = property.PropertyDataType.ToString();
            DisplayName = property.DisplayName;
            ProviderName = providerName;
            m_Value = property.Value;
        }

        public FileProperty(FileProperty other)
        {
            PropId = other.PropId;
            PropSetId = other.PropSetId;
            PropDataType = other.PropDataType;
            DisplayName = other.DisplayName;
            ProviderName = other.ProviderName;
            IsSetToNull = other.IsSetToNull;
            m_Value = other.Value;
            m_IsSelected = other.IsSelected;
            m_Status = other.Status;
        }

        public static List<FileProperty> CloneList(IEnumerable<FileProperty> properties)
        {
            return properties.Select(p => new FileProperty(p)).ToList();
        }

        public string PropId { get; }

        public string PropSetId { get; set; }

        /// <summary>The name of the property's data type.</summary>
        public string PropDataType { get; }

        public string DisplayName { get; private set; }

        public string ProviderName { get; private set; }

        /// <summary>Set when the user asks to save null as the value.</summary>
        public bool IsSetToNull { get; set; }

        public object Value
        {
            get { return m_Value; }
            set { ChangeProperty("Value", ref m_Value, ref value); }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { ChangeProperty("IsSelected", ref m_IsSelected, ref value); }
        }

        public StatusEnum Status
        {
            get { return m_Status; }
            set { ChangeProperty("Status", ref m_Status, ref value); }
        }

        /// <summary>
        /// Takes what a provider reported after saving the property: its names and the outcome.
        /// </summary>
        public void Replace(UpdatedFileProperty updated, string providerName)
        {
            PropSetId = updated.FileProperty.PropSetId;
            DisplayName = updated.FileProperty.DisplayName;
            ProviderName = providerName;
            Status = updated.Status == Service.Contracts.OperationStatus.Succeeded ? StatusEnum.Updated
                : updated.Status == Service.Contracts.OperationStatus.Failed ? StatusEnum.Failed
                : StatusEnum.Unchanged;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FileProperty;
            return other != null
                && string.Equals(PropId, other.PropId)
                && string.Equals(PropSetId ?? string.Empty, other.PropSetId ?? string.Empty)
                && string.Equals(PropDataType, other.PropDataType);
        }

        public override int GetHashCode()
        {
            return (PropId ?? string.Empty).GetHashCode() ^ PropDataType.GetHashCode();
        }
    }
}
