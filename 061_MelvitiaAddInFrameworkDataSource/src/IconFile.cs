using System;
using System.CodeDom.Compiler;
using System.IO;
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct IconFile {
private String _fullPath;
private Nullable<Int32> _index;
public IconFile(
      String fullPath,
      Nullable<Int32> index)
{
_fullPath = fullPath;
_index = index;
}
/// <summary>
/// Index into the file specified by file path. For .ico files an index is not needed.  For dlls it is required to specify an index
/// </summary>
public Nullable<Int32> Index {
   get {
      return _index;
   }
   set {
      _index = value;
   }
}
/// <summary>
/// Path to file that contains icon or image.  If index is null the host will treat the file as a .ico file.  If index is not null the host will treat it as dll, exe, or other embedded resource host will get the icon from the file specifed.  Filetypes include .ico, .gif, .png, .jpg, .dll, .exe.
/// </summary>
public String FullPath {
   get {
      return _fullPath;
   }
   set {
      _fullPath = value;
   }
}

};
};
