using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct Drive : System.IEquatable<Drive> {
private String _displayName;
private String _userId;
private PropertyDefinition[] _availableProperties;
private PropertyDefinition[] _defaultActiveProperties;
private PropertyDefinition[] _tooltipProperties;
private PropertyDefinition[] _detailsPanelProperties;
private KeyValuePair[] _settings;
private ExternalMapping[] _workspaceExternalMappings;
private ExternalMapping[] _workspaceProviderMappings;
private Boolean _hidden;
private FolderPath _workspaceLocation;
private String _rootId;
/// <summary>
/// A "Not Created" / "uninitialized" drive; simply displayName and userId are set to null.
/// </summary>
public static Drive NotCreated {
   get {
      return new Drive { DisplayName = null, UserId = null };
   }
}

private static bool SafeEquals(string s1, string s2) {
   if (s1 == null) {
      return (s2 == null);
   }
   else if (s2 == null) {
      return (s1 == null);
   }
   return s1.Equals(s2, StringComparison.CurrentCultureIgnoreCase);
}

private static bool SafeEquals(Drive drive1, Drive drive2) {
   return (SafeEquals(drive1.DisplayName, drive2.DisplayName) &&
           SafeEquals(drive1.UserId, drive2.UserId));
}

public override bool Equals(object obj)
 {
   return (obj is Drive) && SafeEquals((Drive)obj, this);
}

public bool Equals(Drive other) {
   return SafeEquals(this, other);
}

public override int GetHashCode() {
   int d = string.IsNullOrEmpty(DisplayName) ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(DisplayName);
   int c = string.IsNullOrEmpty(UserId) ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(UserId);
   return (d + c);
}

public static bool operator == (Drive drive1, Drive drive2) {
   return SafeEquals(drive1, drive2);
}

public static bool operator != (Drive drive1, Drive drive2) {
   return !(SafeEquals(drive1, drive2));
}

public Drive(
      String displayName,
      String userId,
      PropertyDefinition[] availableProperties,
      PropertyDefinition[] defaultActiveProperties,
      PropertyDefinition[] tooltipProperties,
      PropertyDefinition[] detailsPanelProperties,
      KeyValuePair[] settings,
      ExternalMapping[] workspaceExternalMappings,
      ExternalMapping[] workspaceProviderMappings,
      Boolean hidden,
      FolderPath workspaceLocation,
      String rootId)
{
_displayName = displayName;
_userId = userId;
_availableProperties = availableProperties;
_defaultActiveProperties = defaultActiveProperties;
_tooltipProperties = tooltipProperties;
_detailsPanelProperties = detailsPanelProperties;
_settings = settings;
_workspaceExternalMappings = workspaceExternalMappings;
_workspaceProviderMappings = workspaceProviderMappings;
_hidden = hidden;
_workspaceLocation = workspaceLocation;
_rootId = rootId;
}
public String DisplayName {
   get {
      return _displayName;
   }
   set {
      _displayName = value;
   }
}
public String UserId {
   get {
      return _userId;
   }
   set {
      _userId = value;
   }
}
public PropertyDefinition[] AvailableProperties {
   get {
      return _availableProperties;
   }
   set {
      _availableProperties = value;
   }
}
/// <summary>
/// Returns the list of properties that should be requested on demand as active.
/// </summary>
public PropertyDefinition[] DefaultActiveProperties {
   get {
      return _defaultActiveProperties;
   }
   set {
      _defaultActiveProperties = value;
   }
}
public PropertyDefinition[] TooltipProperties {
   get {
      return _tooltipProperties;
   }
   set {
      _tooltipProperties = value;
   }
}
public PropertyDefinition[] DetailsPanelProperties {
   get {
      return _detailsPanelProperties;
   }
   set {
      _detailsPanelProperties = value;
   }
}
public KeyValuePair[] Settings {
   get {
      return _settings;
   }
   set {
      _settings = value;
   }
}
/// <summary>
/// Mapping of Name in the overall workspace to the data source path representing that.
/// </summary>
public ExternalMapping[] WorkspaceExternalMappings {
   get {
      return _workspaceExternalMappings;
   }
   set {
      _workspaceExternalMappings = value;
   }
}
/// <summary>
/// Mapping of Name in the overall workspace to the provider path representing that.
/// </summary>
public ExternalMapping[] WorkspaceProviderMappings {
   get {
      return _workspaceProviderMappings;
   }
   set {
      _workspaceProviderMappings = value;
   }
}
/// <summary>
/// Indicates whether this drive should be hidden. The host will handle the visibility, so the provider don't have to filter the menus.
/// When Hidden = false, the host will show the drive in its menus.
/// When Hidden = true, the host will hide the drive.
/// </summary>
public Boolean Hidden {
   get {
      return _hidden;
   }
   set {
      _hidden = value;
   }
}
/// <summary>
/// Location of this drive in the data source hierarchy. Set to an empty string to indicate no location. The location represent the folder this drive would go into underneath Vault/Vaults.
/// </summary>
public FolderPath WorkspaceLocation {
   get {
      return _workspaceLocation;
   }
   set {
      _workspaceLocation = value;
   }
}
/// <summary>
/// Id of drive root
/// </summary>
public String RootId {
   get {
      return _rootId;
   }
   set {
      _rootId = value;
   }
}

};
};
