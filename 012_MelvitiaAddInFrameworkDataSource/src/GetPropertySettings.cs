using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct GetPropertySettings {
private Int32 _thumbnailSize;
public GetPropertySettings(Int32 thumbnailSize) {
_thumbnailSize = thumbnailSize;
}
public Int32 ThumbnailSize {
   get {
      return _thumbnailSize;
   }
   set {
      _thumbnailSize = value;
   }
}

};
};
