using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct Item {
private String _id;
private String _name;
private String _toolTip;
private RelativePath _relativePath;
private DateTime _lastModifiedTime;
private DateTime _createTime;
private Boolean _isContainer;
private Boolean _isAddressable;
private Boolean _isDownloadable;
private Boolean _canRename;
private Boolean _canDelete;
private Boolean _canMove;
private Boolean _canCreate;
private IconFile _iconFile;
private KeyValuePair[] _state;
private KeyValuePair[] _properties;
/// <param name="id">
/// Id unique to this drive.
/// The host uses this identifier to uniquely identify this item.
/// This must be unique across alllll workspaces
/// </param>
/// <param name="name">
/// file or folder name. Host will display this as the name after GetData has been called.
/// </param>
/// <param name="toolTip">
/// Tooltip text the host will display when the user hovers over the item in the GUI.  Only in Vault GUI.
/// </param>
/// <param name="relativePath">
/// relative path to this item. This path may change depending on folder navigation.
/// To access this item later you can use this relative path to the get remote path that was parsed out for this entire data source.
/// </param>
/// <param name="lastModifiedTime">
/// Time and date the file was last modified. This only displays in native file dialogs and not the host GUI
/// </param>
/// <param name="createTime">
/// Time and date the file was created. This only displays in native file dialogs and not the host GUI
/// </param>
/// <param name="isContainer">
/// If this is a container or has children within it.
/// This tells the host that this item is a folder and whether the GUI can display items underneath this item in a tree control.
/// </param>
/// <param name="isAddressable">
/// If this item is a file or psuedo item that requires a physical path on disk to download, checkout, put, etc.
/// If you set this to true for a folder then the host will have to call the virtualizePath function
/// </param>
/// <param name="isDownloadable">
/// If the host should download this item. If true the host can download the item if isAddressable = false.  The virtualized path will be based on the relative path of the file
/// </param>
/// <param name="iconFile">
/// If a file, this is the full path to the icon file, if a folder then icon index.
/// </param>
/// <param name="state">
/// Key value pair of opaque strings describing the state of this item.
/// At the time a command is excecuted on an item the state may be different than the GUI at the time the command is executed, since another user may have worked on this item.
/// The state in the Item at the time the command is executed was what the user saw before executing the command
/// </param>
/// <param name="properties">
/// Key value pairs of data that describe properties specific to items that live in this data source
/// </param>
public Item(
      String id,
      String name,
      String toolTip,
      RelativePath relativePath,
      DateTime lastModifiedTime,
      DateTime createTime,
      Boolean isContainer,
      Boolean isAddressable,
      Boolean isDownloadable,
      Boolean canRename,
      Boolean canDelete,
      Boolean canMove,
      Boolean canCreate,
      IconFile iconFile,
      KeyValuePair[] state,
      KeyValuePair[] properties)
{
_id = id;
_name = name;
_toolTip = toolTip;
_relativePath = relativePath;
_lastModifiedTime = lastModifiedTime;
_createTime = createTime;
_isContainer = isContainer;
_isAddressable = isAddressable;
_isDownloadable = isDownloadable;
_canRename = canRename;
_canDelete = canDelete;
_canMove = canMove;
_canCreate = canCreate;
_iconFile = iconFile;
_state = state;
_properties = properties;
}
/// <param name="id">
/// Id unique to this drive.
/// The host uses this identifier to uniquely identify this item.
/// This must be unique across alllll workspaces
/// </param>
/// <param name="name">
/// file or folder name. Host will display this as the name after GetData has been called.
/// </param>
/// <param name="relativePath">
/// relative path to this item. This path may change depending on folder navigation.
/// To access this item later you can use this relative path to the get remote path that was parsed out for this entire data source.
/// </param>
/// <param name="lastModifiedTime">
/// Time and date the file was last modified. This only displays in native file dialogs and not the host GUI
/// </param>
/// <param name="createTime">
/// Time and date the file was created. This only displays in native file dialogs and not the host GUI
/// </param>
/// <param name="isContainer">
/// If this is a container or has children within it.
/// This tells the host that this item is a folder and whether the GUI can display items underneath this item in a tree control.
/// </param>
/// <param name="isAddressable">
/// If this item is a file or psuedo item that requires a physical path on disk to download, checkout, put, etc.
/// If you set this to true for a folder then the host will have to call the virtualizePath function
/// </param>
/// <param name="isDownloadable">
/// If the host should download this item. If true the host can download the item if isAddressable = false.  The virtualized path will be based on the relative path of the file
/// </param>
/// <param name="iconFile">
/// If a file, this is the full path to the icon file, if a folder then icon index.
/// </param>
/// <param name="state">
/// Key value pair of opaque strings describing the state of this item.
/// At the time a command is excecuted on an item the state may be different than the GUI at the time the command is executed, since another user may have worked on this item.
/// The state in the Item at the time the command is executed was what the user saw before executing the command
/// </param>
/// <param name="properties">
/// Key value pairs of data that describe properties specific to items that live in this data source
/// </param>
public Item(
      String id,
      String name,
      String relativePath,
      DateTime lastModifiedTime,
      DateTime createTime,
      Boolean isContainer,
      Boolean isAddressable,
      Boolean isDownloadable,
      IconFile iconFile,
      KeyValuePair[] state,
      KeyValuePair[] properties)
    : this(id, name, String.Empty, relativePath, lastModifiedTime, createTime, isContainer, isAddressable, isDownloadable, true, true, true, true, iconFile, state, properties) { }

/// <summary>
/// Copy constructor. Also deep copies the Properties array, as well as the State array.
/// </summary>
/// <param name="src"></param>
public Item(Item src)
    : this(src.Id, src.Name, src.ToolTip, src.RelativePath, src.LastModifiedTime, src.CreateTime, src.IsContainer, src.IsAddressable, src.IsDownloadable, src.CanRename, src.CanDelete, src.CanMove, src.CanCreate, src.IconFile, src.State, src.Properties) {
   if (src.State != null) {
      this.State = (new List<KeyValuePair>(src.State)).ToArray();
   }

   if (src.Properties != null) {
      this.Properties = (new List<KeyValuePair>(src.Properties)).ToArray();
   }
}

public static Item Null {
   get {
      return new Item {
         Id = null,
         LastModifiedTime = DateTime.MinValue,
         CreateTime = DateTime.MinValue,
         IsAddressable = false,
         IsDownloadable = false,
         IsContainer = false,
         RelativePath = (RelativePath)((string)null)
      };
   }
}

public bool IsNull {
   get {
      return Id == null &&
                  LastModifiedTime == DateTime.MinValue &&
                  !IsAddressable &&
                  !IsContainer &&
                  !IsDownloadable &&
                  (string)RelativePath == null;
   }
}

public String Name {
   get {
      return _name;
   }
   set {
      _name = value;
   }
}
/// <summary>
/// Tooltip text the host will display when the user hovers over the item in the GUI.  Only in Vault GUI.
/// </summary>
public String ToolTip {
   get {
      return _toolTip;
   }
   set {
      _toolTip = value;
   }
}
/// <summary>
/// If this is a container or has children within it.
/// This tells the host that this item is a folder and whether the GUI can display items underneath this item in a tree control.
/// </summary>
public Boolean IsContainer {
   get {
      return _isContainer;
   }
   set {
      _isContainer = value;
   }
}
/// <summary>
/// relative path to this item. This path may change depending on folder navigation.
/// To access this item later you can use this relative path to the get remote path that was parsed out for this entire data source.
/// </summary>
public RelativePath RelativePath {
   get {
      return _relativePath;
   }
   set {
      _relativePath = value;
   }
}

public void SetRelativePath(String path) {
    RelativePath = path;
}

/// <summary>
/// Id unique to this drive.
/// The host uses this identifier to uniquely identify this item.
/// This must be unique across alllll workspaces
/// </summary>
public String Id {
   get {
      return _id;
   }
   set {
      _id = value;
   }
}
/// <summary>
/// If a file, this is the full path to the icon file, if a folder then icon index.
/// </summary>
public IconFile IconFile {
   get {
      return _iconFile;
   }
   set {
      _iconFile = value;
   }
}
/// <summary>
/// Time and date the file was last modified. This only displays in native file dialogs and not the host GUI
/// </summary>
public DateTime LastModifiedTime {
   get {
      return _lastModifiedTime;
   }
   set {
      _lastModifiedTime = value;
   }
}
/// <summary>
/// Time and date the file was created. This only displays in native file dialogs and not the host GUI
/// </summary>
public DateTime CreateTime {
   get {
      return _createTime;
   }
   set {
      _createTime = value;
   }
}
/// <summary>
/// If this item is a file or psuedo item that requires a physical path on disk to download, checkout, put, etc.
/// If you set this to true for a folder then the host will have to call the virtualizePath function
/// </summary>
public Boolean IsAddressable {
   get {
      return _isAddressable;
   }
   set {
      _isAddressable = value;
   }
}
/// <summary>
/// If the host should download this item. If true the host can download the item if isAddressable = false.  The virtualized path will be based on the relative path of the file
/// </summary>
public Boolean IsDownloadable {
   get {
      return _isDownloadable;
   }
   set {
      _isDownloadable = value;
   }
}

public Boolean CanRename {
   get {
      return _canRename;
   }
   set {
      _canRename = value;
   }
}
public Boolean CanMove {
   get {
      return _canMove;
   }
   set {
      _canMove = value;
   }
}
public Boolean CanDelete {
   get {
      return _canDelete;
   }
   set {
      _canDelete = value;
   }
}
public Boolean CanCreate {
   get {
      return _canCreate;
   }
   set {
      _canCreate = value;
   }
}
/// <summary>
/// Key value pair of opaque strings describing the state of this item.
/// At the time a command is excecuted on an item the state may be different than the GUI at the time the command is executed, since another user may have worked on this item.
/// The state in the Item at the time the command is executed was what the user saw before executing the command
/// </summary>
public KeyValuePair[] State {
   get {
      return _state;
   }
   set {
      _state = value;
   }
}
/// <summary>
/// Key value pairs of data that describe properties specific to items that live in this data source
/// </summary>
public KeyValuePair[] Properties {
   get {
      return _properties;
   }
   set {
      _properties = value;
   }
}

/// <summary>
/// Equality comparison to ensure that we know whether two items are identical, for purposes of
/// putting one object into a collection and not dirtying the collection if the item already exists.
/// </summary>
/// <param name="obj"></param>
/// <returns></returns>
public override bool Equals(object obj)
{
   if ( !(obj is Item) ) {
      return false;
   }

   var c = (Item)obj;
   if ( c.Id == null && Id == null ) {
      return true;
   }
   else if ( c.Id == null || Id == null ) {
      return false;
   }

   return Id.Equals(c.Id, StringComparison.OrdinalIgnoreCase);
}

public override int GetHashCode()
{
   if (Id == null) {
      return 0;
   }
   else {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
   }
}

}; // end Item
}; // end ProviderViews namespace
