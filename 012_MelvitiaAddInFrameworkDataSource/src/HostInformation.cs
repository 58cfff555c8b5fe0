using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct HostInformation {
private String _versionNumber;
private String _ring;
private String _bitness;
private SingleSignOnEnvironment _singleSignOnEnvironment;
public HostInformation(
      String versionNumber,
      String ring,
      String bitness,
      SingleSignOnEnvironment singleSignOnEnvironment)
{
_versionNumber = versionNumber;
_ring = ring;
_bitness = bitness;
_singleSignOnEnvironment = singleSignOnEnvironment;
}
public String VersionNumber {
   get {
      return _versionNumber;
   }
   set {
      _versionNumber = value;
   }
}
public String Ring {
   get {
      return _ring;
   }
   set {
      _ring = value;
   }
}
public String Bitness {
   get {
      return _bitness;
   }
   set {
      _bitness = value;
   }
}
public SingleSignOnEnvironment SingleSignOnEnvironment {
   get {
      return _singleSignOnEnvironment;
   }
   set {
      _singleSignOnEnvironment = value;
   }
}

};
};
