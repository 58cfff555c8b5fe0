using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct CommandContext {
private Item[] _items;
private Item _container;
private IntPtr _parentHwnd;
public CommandContext(
      Item[] items,
      Item container,
      IntPtr parentHwnd)
{
_items = items;
_container = container;
_parentHwnd = parentHwnd;
}
/// <summary>
/// List of selected items
/// </summary>
public Item[] Items {
   get {
      return _items;
   }
   set {
      _items = value;
   }
}
/// <summary>
/// Where the commands are being run. This is a folder that's returned by the GetData function
/// </summary>
public Item Container {
   get {
      return _container;
   }
   set {
      _container = value;
   }
}
/// <summary>
/// Window handle of the host
/// </summary>
public IntPtr ParentHwnd {
   get {
      return _parentHwnd;
   }
   set {
      _parentHwnd = value;
   }
}

};
};
