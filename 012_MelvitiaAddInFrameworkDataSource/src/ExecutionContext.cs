using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct ExecutionContext {
private IntPtr _parentWindowHandle;
private KeyValuePair[] _additionalInstructions;
private Guid _taskId;
private ExternalApplicationInfo _externalApplicationInfo;
private String _commandId;
private Guid _workflowId;
/// <summary>
/// Constructor for commands that are about to be deleted (replay functionalities)
/// </summary>
/// <param name="parentWindowHandle"></param>
public ExecutionContext(IntPtr parentWindowHandle, String commandId, Guid workflowId)
    : this(parentWindowHandle, commandId, workflowId, null) {
}
/// <summary>
/// Constructor for commands that are about to be deleted (replay functionalities)
/// </summary>
/// <param name="parentWindowHandle"></param>
public ExecutionContext(IntPtr parentWindowHandle, String commandId, Guid workflowId, KeyValuePair[] additionalInstructions)
    : this(parentWindowHandle, additionalInstructions, Guid.Empty, new ExternalApplicationInfo(-1, null, null, null, null), commandId, workflowId) { }

/// <summary>
/// Indicates whether a GUI can be shown
/// </summary>
public bool CanShowGui {
   get { return (ParentWindowHandle != IntPtr.Zero); }
}

public ExecutionContext(
      IntPtr parentWindowHandle,
      KeyValuePair[] additionalInstructions,
      Guid taskId,
      ExternalApplicationInfo externalApplicationInfo,
      String commandId,
      Guid workflowId)
{
_parentWindowHandle = parentWindowHandle;
_additionalInstructions = additionalInstructions;
_taskId = taskId;
_externalApplicationInfo = externalApplicationInfo;
_commandId = commandId;
_workflowId = workflowId;
}

/// <summary>
/// Handle specified by the host to indicate which window handle should be used when showing modal dialogs.
/// </summary>
public IntPtr ParentWindowHandle {
   get {
      return _parentWindowHandle;
   }
   set {
      _parentWindowHandle = value;
   }
}
public KeyValuePair[] AdditionalInstructions {
   get {
      return _additionalInstructions;
   }
}
/// <summary>
/// Unique ID per CAD command issued. This allows the provider to know where requests are coming from while executing against the same item.
/// </summary>
public Guid TaskId {
   get {
      return _taskId;
   }
}
public String CommandId {
   get {
      return _commandId;
   }
}
public Guid WorkflowId {
   get {
      return _workflowId;
   }
}
/// <summary>
/// Represents information that identifies the external application requesting the put/get operations
/// </summary>
public ExternalApplicationInfo ExternalApplicationInfo {
   get {
      return _externalApplicationInfo;
   }
   set {
      _externalApplicationInfo = value;
   }
}

};
};
