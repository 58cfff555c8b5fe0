using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct FactoryInformation {
private String _displayName;
private String _description;
private IIcon _defaultIcon;
private String _dataSourceType;
private Guid _uniqueId;
private Guid _associatedOfflineUniqueId;
private FactoryCapabilities _capabilities;
private String _connectorLocation;
public FactoryInformation(
      String displayName,
      String description,
      IIcon defaultIcon,
      String dataSourceType,
      Guid uniqueId,
      Guid associatedOfflineUniqueId,
      FactoryCapabilities capabilities,
      String connectorLocation)
{
_displayName = displayName;
_description = description;
_defaultIcon = defaultIcon;
_dataSourceType = dataSourceType;
_uniqueId = uniqueId;
_associatedOfflineUniqueId = associatedOfflineUniqueId;
_capabilities = capabilities;
_connectorLocation = connectorLocation;
}
public String DisplayName {
   get {
      return _displayName;
   }
   set {
      _displayName = value;
   }
}
public String Description {
   get {
      return _description;
   }
   set {
      _description = value;
   }
}
public IIcon DefaultIcon {
   get {
      return _defaultIcon;
   }
   set {
      _defaultIcon = value;
   }
}
public Guid UniqueId {
   get {
      return _uniqueId;
   }
   set {
      _uniqueId = value;
   }
}
public String DataSourceType {
   get {
      return _dataSourceType;
   }
   set {
      _dataSourceType = value;
   }
}
public Guid AssociatedOfflineUniqueId {
   get {
      return _associatedOfflineUniqueId;
   }
   set {
      _associatedOfflineUniqueId = value;
   }
}
public FactoryCapabilities Capabilities {
   get {
      return _capabilities;
   }
   set {
      _capabilities = value;
   }
}
/// <summary>
/// Provides security for factory connectors (and thus providers).  Factory connectors must be signed unless this is set to the AllowUnsignedAddins reg entry is set.
/// </summary>
public String ConnectorLocation {
   get {
      return _connectorLocation;
   }
   set {
      _connectorLocation = value;
   }
}

};
};
