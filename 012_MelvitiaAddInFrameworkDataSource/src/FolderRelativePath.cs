using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct FolderRelativePath {
private string _value;
public FolderRelativePath(string value) {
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

public static implicit operator string(FolderRelativePath path) {
return path.Value;
}

public static implicit operator FolderRelativePath(string path) {
return new FolderRelativePath(path);
}
};
};
