using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct FactoryCapabilities {
private Boolean _appearInConnectToMenu;
private Boolean _useCustomTrayMenus;
private Boolean _usesSingleSignOn;
private Boolean _supportsFixedDrives;
public FactoryCapabilities(
      Boolean appearInConnectToMenu,
      Boolean useCustomTrayMenus,
      Boolean usesSingleSignOn,
      Boolean supportsFixedDrives)
{
_appearInConnectToMenu = appearInConnectToMenu;
_useCustomTrayMenus = useCustomTrayMenus;
_usesSingleSignOn = usesSingleSignOn;
_supportsFixedDrives = supportsFixedDrives;
}
public Boolean AppearInConnectToMenu {
   get {
      return _appearInConnectToMenu;
   }
   set {
      _appearInConnectToMenu = value;
   }
}
public Boolean UseCustomTrayMenus {
   get {
      return _useCustomTrayMenus;
   }
   set {
      _useCustomTrayMenus = value;
   }
}
/// <summary>
/// Set to true for a data source which uses SSO to sign-in. The SSO identity will be available.
/// </summary>
public Boolean UsesSingleSignOn {
   get {
      return _usesSingleSignOn;
   }
   set {
      _usesSingleSignOn = value;
   }
}
/// <summary>
/// Set to true if this data source provides specific drives that should be displayed in the data source drop down menu.
/// This will allow explicit bypass of sign-in selection by through the drive.
/// </summary>
public Boolean SupportsFixedDrives {
   get {
      return _supportsFixedDrives;
   }
   set {
      _supportsFixedDrives = value;
   }
}

};
};
