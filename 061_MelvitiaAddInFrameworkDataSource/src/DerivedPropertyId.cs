using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct DerivedPropertyId {
private string _id;
public DerivedPropertyId(string id) {
_id = id;
}
public string Id {
   get {
      return _id;
   }
   set {
      _id = value;
   }
}
};
};
