using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct GetReferenceError {
private String _providerName;
private String _fileName;
private String _exception;
public GetReferenceError(
      String providerName,
      String fileName,
      String exception)
{
_providerName = providerName;
_fileName = fileName;
_exception = exception;
}
public String ProviderName {
   get {
      return _providerName;
   }
   set {
      _providerName = value;
   }
}
public String FileName {
   get {
      return _fileName;
   }
   set {
      _fileName = value;
   }
}
public String Exception {
   get {
      return _exception;
   }
   set {
      _exception = value;
   }
}

};
};
