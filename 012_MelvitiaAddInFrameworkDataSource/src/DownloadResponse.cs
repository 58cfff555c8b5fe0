using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct DownloadResponse {
private KeyValuePair[] _versionIdentityProperties;
public DownloadResponse(KeyValuePair[] versionIdentityProperties) {
_versionIdentityProperties = versionIdentityProperties;
}
/// <summary>
/// Additional properties that host GUI might be interested in. For example, this could be properties for versioning as well as any other identifying properties of the specific item.
/// </summary>
public KeyValuePair[] VersionIdentityProperties {
   get {
      return _versionIdentityProperties;
   }
}

};
};
