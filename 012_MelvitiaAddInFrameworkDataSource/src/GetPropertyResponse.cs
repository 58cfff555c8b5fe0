using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct GetPropertyResponse {
private PropertyValue[] _itemProperties;
public GetPropertyResponse(PropertyValue[] itemProperties) {
_itemProperties = itemProperties;
}
public PropertyValue[] ItemProperties {
   get {
      return _itemProperties;
   }
   set {
      _itemProperties = value;
   }
}

};
};
