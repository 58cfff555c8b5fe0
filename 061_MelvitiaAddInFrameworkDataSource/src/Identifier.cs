using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct Identifier {
private String _id;
public Identifier(String id) {
_id = id;
}
public String Id {
   get {
      return _id;
   }
   set {
      _id = value;
   }
}

};
};
