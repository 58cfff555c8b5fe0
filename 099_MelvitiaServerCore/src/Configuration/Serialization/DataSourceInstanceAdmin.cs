using System;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration.Serialization
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14")]
    [XmlRootAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14", IsNullable = false)]
    public class DataSourceInstanceAdmin
    {
        public string Id { get; set; }

        public string DataSourceDefinitionId { get; set; }

        public string InstanceName { get; set; }

        public DataSourceInstanceAdminRootItem RootItem { get; set; }

        public string UserId { get; set; }

        public bool IsFixedDrive { get; set; }

        public bool Visible { get; set; }

        [XmlIgnore]
        public bool VisibleSpecified { get; set; }

        public string Load { get; set; }

        public string WorkspaceLocation { get; set; }

        [XmlArrayItem("Property")]
        public DataSourceInstanceAdminProperty[] AvailableProperties { get; set; }

        [XmlArrayItem("Property")]
        public DataSourceInstanceAdminProperty1[] DefaultActiveProperties { get; set; }

        [XmlArrayItem("Property")]
        public DataSourceInstanceAdminProperty2[] TooltipProperties { get; set; }

        [XmlArrayItem("Property")]
        public DataSourceInstanceAdminProperty3[] DetailsPanelProperties { get; set; }

        [XmlArrayItem("Mapping")]
        public DataSourceInstanceAdminMapping[] ExternalMappings { get; set; }

        [XmlArrayItem("Mapping")]
        public DataSourceInstanceAdminProviderMapping[] ProviderMappings { get; set; }

        [XmlArrayItem("Setting")]
        public DataSourceInstanceAdminSetting[] Settings { get; set; }
    }
}
