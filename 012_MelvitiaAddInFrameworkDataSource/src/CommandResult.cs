using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct CommandResult {
private Item[] _created;
private Item[] _updated;
private Item[] _deleted;
private CommandStatus _status;
private Boolean _fullReload;
/// <summary>
/// Constructs a new Command Result
/// </summary>
/// <param name="created">
/// List of items created by the command. Note: Setting other parameters does not matter if you are using this property
/// </param>
/// <param name="updated">
/// List of items updated by the command
/// </param>
/// <param name="deleted">
/// List of items deleted by the command
/// </param>
/// <param name="status">
/// This tells the host system whether the request succeeded or not.
/// </param>
/// <param name="fullReload">
/// This tells the host system whether it should perform a full reload of the folder or not after processing the command.
/// </param>
public CommandResult(
      Item[] created,
      Item[] updated,
      Item[] deleted,
      CommandStatus status,
      Boolean fullReload)
{
_created = created;
_updated = updated;
_deleted = deleted;
_status = status;
_fullReload = fullReload;
}
/// <summary>
/// List of items created by the command. Note: Setting other parameters does not matter if you are using this property
/// </summary>
public Item[] Created {
   get {
      return _created;
   }
   set {
      _created = value;
   }
}
/// <summary>
/// List of items updated by the command
/// </summary>
public Item[] Updated {
   get {
      return _updated;
   }
   set {
      _updated = value;
   }
}
/// <summary>
/// List of items deleted by the command
/// </summary>
public Item[] Deleted {
   get {
      return _deleted;
   }
   set {
      _deleted = value;
   }
}
/// <summary>
/// This tells the host system whether the request succeeded or not.
/// </summary>
public CommandStatus Status {
   get {
      return _status;
   }
   set {
      _status = value;
   }
}
/// <summary>
/// This tells the host system whether it should perform a full reload of the folder or not after processing the command.
/// </summary>
public Boolean FullReload {
   get {
      return _fullReload;
   }
   set {
      _fullReload = value;
   }
}

};
};
