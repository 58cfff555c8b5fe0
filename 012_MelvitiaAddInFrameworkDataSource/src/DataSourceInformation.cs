using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct DataSourceInformation {
private Item _root;
private DataSourceCapabilities _capabilities;
public DataSourceInformation(
      Item root,
      DataSourceCapabilities capabilities)
{
_root = root;
_capabilities = capabilities;
}
public Item Root {
   get {
      return _root;
   }
   set {
      _root = value;
   }
}
public DataSourceCapabilities Capabilities {
   get {
      return _capabilities;
   }
   set {
      _capabilities = value;
   }
}

};
};
