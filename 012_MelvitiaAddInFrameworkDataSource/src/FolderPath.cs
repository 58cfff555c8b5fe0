using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct FolderPath {
private string _value;
public FolderPath(string value) {
_value = value;
}
public string Value {
   get {
      return _value;
   }
   set {
      _value = value;
   }
}

public static implicit operator string(FolderPath path) {
return path.Value;
}

public static implicit operator FolderPath(string path) {
return new FolderPath(path);
}
};
};
