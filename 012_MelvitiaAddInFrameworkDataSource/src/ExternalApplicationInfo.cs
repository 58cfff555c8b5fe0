using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct ExternalApplicationInfo {
private Int32 _externalApplicationId;
private String _externalApplicationName;
private String _externalApplicationAlternativeName;
private String _externalApplicationVersion;
private String _externalApplicationBitness;
public ExternalApplicationInfo(
      Int32 externalApplicationId,
      String externalApplicationName,
      String externalApplicationAlternativeName,
      String externalApplicationVersion,
      String externalApplicationBitness)
{
_externalApplicationId = externalApplicationId;
_externalApplicationName = externalApplicationName;
_externalApplicationAlternativeName = externalApplicationAlternativeName;
_externalApplicationVersion = externalApplicationVersion;
_externalApplicationBitness = externalApplicationBitness;
}
public Int32 ExternalApplicationId {
   get {
      return _externalApplicationId;
   }
}
public String ExternalApplicationName {
   get {
      return _externalApplicationName;
   }
}
public String ExternalApplicationAlternativeName {
   get {
      return _externalApplicationAlternativeName;
   }
}
public String ExternalApplicationVersion {
   get {
      return _externalApplicationVersion;
   }
}
public String ExternalApplicationBitness {
   get {
      return _externalApplicationBitness;
   }
}

};
};
