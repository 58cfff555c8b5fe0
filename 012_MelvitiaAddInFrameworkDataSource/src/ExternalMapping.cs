using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct ExternalMapping {
private String _sourcePath;
private String _relativePath;
public ExternalMapping(
      String sourcePath,
      String relativePath)
{
_sourcePath = sourcePath;
_relativePath = relativePath;
}
/// <summary>
/// The system specific path (ie: opaque ID) to the root of the drive.
/// </summary>
public String SourcePath {
   get {
      return _sourcePath;
   }
   set {
      _sourcePath = value;
   }
}
/// <summary>
/// The location in the GUI for that drive root starting from the root of the data source
/// </summary>
public String RelativePath {
   get {
      return _relativePath;
   }
   set {
      _relativePath = value;
   }
}

};
};
