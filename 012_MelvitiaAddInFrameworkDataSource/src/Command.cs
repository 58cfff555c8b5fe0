using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct Command {
private String _id;
private String _displayName;
private Byte[] _image;
private Boolean _isBeginningOfGroup;
private Boolean _isEnabled;
private Boolean _isChecked;
private Boolean _canBeReplayed;
private Boolean _isDefaultCommand;
private CommandType _commandType;
private Command[] _childCommands;
public Command(
      String id,
      String displayName,
      Byte[] image,
      Boolean isBeginningOfGroup,
      Boolean isEnabled,
      Boolean isChecked,
      Boolean canBeReplayed,
      Boolean isDefaultCommand,
      CommandType commandType,
      Command[] childCommands)
{
_id = id;
_displayName = displayName;
_image = image;
_isBeginningOfGroup = isBeginningOfGroup;
_isEnabled = isEnabled;
_isChecked = isChecked;
_canBeReplayed = canBeReplayed;
_isDefaultCommand = isDefaultCommand;
_commandType = commandType;
_childCommands = childCommands;
}
public String Id {
   get {
      return _id;
   }
   set {
      _id = value;
   }
}
public String DisplayName {
   get {
      return _displayName;
   }
   set {
      _displayName = value;
   }
}
public Byte[] Image {
   get {
      return _image;
   }
   set {
      _image = value;
   }
}
public Boolean IsBeginningOfGroup {
   get {
      return _isBeginningOfGroup;
   }
   set {
      _isBeginningOfGroup = value;
   }
}
public Boolean IsEnabled {
   get {
      return _isEnabled;
   }
   set {
      _isEnabled = value;
   }
}
public Boolean IsChecked {
   get {
      return _isChecked;
   }
   set {
      _isChecked = value;
   }
}
/// <summary>
/// Allows the SDK user to specify if a command should be replayed at the end of the command phase
/// </summary>
public Boolean CanBeReplayed {
   get {
      return _canBeReplayed;
   }
   set {
      _canBeReplayed = value;
   }
}
public CommandType CommandType {
   get {
      return _commandType;
   }
   set {
      _commandType = value;
   }
}
public Command[] ChildCommands {
   get {
      return _childCommands;
   }
   set {
      _childCommands = value;
   }
}
/// <summary>
/// Allows the SDK user to specify if a command should be default command for the item.  The default command is the command that will be executed when the user takes some action that would normally execute the default command for the item.   Setting this will cause the default command to be moved to the top of the commands.
/// </summary>
public Boolean IsDefaultCommand {
   get {
      return _isDefaultCommand;
   }
   set {
      _isDefaultCommand = value;
   }
}

};
};
