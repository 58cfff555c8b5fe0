using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct DataSourceCapabilities {
private Boolean _references;
private Boolean _usePathBasedReferences;
private Boolean _upload;
private Boolean _download;
private Boolean _delete;
private Boolean _thumbnails;
private Boolean _signIn;
private Boolean _signOut;
private Boolean _usesSingleSignOn;
private Boolean _locking;
public DataSourceCapabilities(
      Boolean references,
      Boolean usePathBasedReferences,
      Boolean upload,
      Boolean download,
      Boolean delete,
      Boolean thumbnails,
      Boolean signIn,
      Boolean signOut,
      Boolean usesSingleSignOn,
      Boolean locking)
{
_references = references;
_usePathBasedReferences = usePathBasedReferences;
_upload = upload;
_download = download;
_delete = delete;
_thumbnails = thumbnails;
_signIn = signIn;
_signOut = signOut;
_usesSingleSignOn = usesSingleSignOn;
_locking = locking;
}
/// <summary>
/// The data source supports references
/// </summary>
public Boolean References {
   get {
      return _references;
   }
   set {
      _references = value;
   }
}
/// <summary>
/// If references are supported then tell the host whether this data source exposes an IDC style file path based reference check or not.
/// </summary>
public Boolean UsePathBasedReferences {
   get {
      return _usePathBasedReferences;
   }
   set {
      _usePathBasedReferences = value;
   }
}
/// <summary>
/// The data source supports uploading
/// </summary>
public Boolean Upload {
   get {
      return _upload;
   }
   set {
      _upload = value;
   }
}
/// <summary>
/// The data source suports downloading
/// </summary>
public Boolean Download {
   get {
      return _download;
   }
   set {
      _download = value;
   }
}
/// <summary>
/// The data source supports deleting
/// </summary>
public Boolean Delete {
   get {
      return _delete;
   }
   set {
      _delete = value;
   }
}
/// <summary>
/// The data source supports thumbnails
/// </summary>
public Boolean Thumbnails {
   get {
      return _thumbnails;
   }
   set {
      _thumbnails = value;
   }
}
public Boolean SignIn {
   get {
      return _signIn;
   }
   set {
      _signIn = value;
   }
}
public Boolean SignOut {
   get {
      return _signOut;
   }
   set {
      _signOut = value;
   }
}
public Boolean UsesSingleSignOn {
   get {
      return _usesSingleSignOn;
   }
   set {
      _usesSingleSignOn = value;
   }
}
/// <summary>
/// Support to control whether FACTORY based locking/coediting is enabled
/// </summary>
public Boolean Locking {
   get {
      return _locking;
   }
   set {
      _locking = value;
   }
}

};
};
