using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct ExistingItemInformation {
private ItemExistence _existence;
private String _idIfExists;
public ExistingItemInformation(
      ItemExistence existence,
      String idIfExists)
{
_existence = existence;
_idIfExists = idIfExists;
}
/// <summary>
/// Just tells us if the file or folder exists. When it exists, you will need to set the idIfExist parameter.
/// </summary>
public ItemExistence Existence {
   get {
      return _existence;
   }
   set {
      _existence = value;
   }
}
/// <summary>
/// When the item exists this just points to the item that exists.
/// </summary>
public String IdIfExists {
   get {
      return _idIfExists;
   }
   set {
      _idIfExists = value;
   }
}

};
};
