using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct IdentifierAndItemKeyValuePair {
private Identifier _key;
private Item _value;
public IdentifierAndItemKeyValuePair(
      Identifier key,
      Item value)
{
_key = key;
_value = value;
}
public Identifier Key {
   get {
      return _key;
   }
   set {
      _key = value;
   }
}
public Item Value {
   get {
      return _value;
   }
   set {
      _value = value;
   }
}

};
};
