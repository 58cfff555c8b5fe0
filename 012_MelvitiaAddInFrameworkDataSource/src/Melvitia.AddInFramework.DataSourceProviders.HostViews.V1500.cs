namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct GetReferenceResponse
    {

        private Item[] _items;

        private Reference[] _references;

        private MissingReference[] _missingReferences;

        private GetReferenceError[] _referenceErrors;

        private Item[] _itemsAlreadyInTargetWorkspace;

        public GetReferenceResponse(Item[] items, Reference[] references, MissingReference[] missingReferences, GetReferenceError[] referenceErrors, Item[] itemsAlreadyInTargetWorkspace)
        {
            this._items = items;
            this._references = references;
            this._missingReferences = missingReferences;
            this._referenceErrors = referenceErrors;
            this._itemsAlreadyInTargetWorkspace = itemsAlreadyInTargetWorkspace;
        }

        public Item[] Items
        {
            get
            {
                return this._items;
            }

            set
            {
                this._items = value;
            }
        }

        public Reference[] References
        {
            get
            {
                return this._references;
            }

            set
            {
                this._references = value;
            }
        }

        public MissingReference[] MissingReferences
        {
            get
            {
                return this._missingReferences;
            }

            set
            {
                this._missingReferences = value;
            }
        }

        public GetReferenceError[] ReferenceErrors
        {
            get
            {
                return this._referenceErrors;
            }

            set
            {
                this._referenceErrors = value;
            }
        }

        public Item[] ItemsAlreadyInTargetWorkspace
        {
            get
            {
                return this._itemsAlreadyInTargetWorkspace;
            }

            set
            {
                this._itemsAlreadyInTargetWorkspace = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct IconFile
    {

        private string _fullPath;

        private Nullable<int> _index;

        public IconFile(string fullPath, Nullable<int> index)
        {
            this._fullPath = fullPath;
            this._index = index;
        }

        public Nullable<int> Index
        {
            get
            {
                return this._index;
            }

            set
            {
                this._index = value;
            }
        }

        public string FullPath
        {
            get
            {
                return this._fullPath;
            }

            set
            {
                this._fullPath = value;
            }
        }

        /// <summary>
        /// Converts an IconFile to an Icon
        /// </summary>
        /// <returns>The icon created from the file and index</returns>
        public System.Drawing.Icon ToIcon()
        {
            try
            {
                if (Index.HasValue)
                {
                    IntPtr tempPtr = NativeMethods.ExtractIcon(IntPtr.Zero, FullPath, Index.Value);

                    // If the icon could not be extracted for any reason, the call to
                    // Icon.FromHandle will throw. We'll just return null to eliminate
                    // the exception overhead.
                    // The msdn documentation says that the ExtractIcon function will
                    // return 1 if the path doesn't represent an icon file.
                    if (tempPtr == IntPtr.Zero || tempPtr == new IntPtr(1))
                    {
                        return null;
                    }
                    try
                    {
                        return (System.Drawing.Icon)System.Drawing.Icon.FromHandle(tempPtr).Clone();
                    }
                    finally
                    {
                        NativeMethods.DestroyIcon(tempPtr);
                    }
                }
                else
                {
                    return new System.Drawing.Icon(FullPath);
                }
            }
            catch
            {
                return null;
            }
        }

        private class NativeMethods
        {

            [DllImport("shell32.dll", EntryPoint = "ExtractIcon")]
            public static extern IntPtr ExtractIcon(IntPtr hInst, string lpszExeFileName, int nIconIndex);

            [DllImport("user32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct Identifier
    {

        private string _id;

        public Identifier(string id)
        {
            this._id = id;
        }

        public string Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct Item
    {
        private string _id;

        private string _name;

        private string _toolTip;

        private RelativePath _relativePath;

        private DateTime _lastModifiedTime;

        private DateTime _createTime;

        private bool _isContainer;

        private bool _isAddressable;

        private bool _isDownloadable;

        private bool _canRename;

        private bool _canDelete;

        private bool _canMove;

        private bool _canCreate;

        private IconFile _iconFile;

        private KeyValuePair[] _state;

        private KeyValuePair[] _properties;

        public Item(string id, string name, string toolTip, RelativePath relativePath, DateTime lastModifiedTime, DateTime createTime, bool isContainer, bool isAddressable, bool isDownloadable, bool canRename, bool canDelete, bool canMove, bool canCreate, IconFile iconFile, KeyValuePair[] state, KeyValuePair[] properties)
        {
            this._id = id;
            this._name = name;
            this._toolTip = toolTip;
            this._relativePath = relativePath;
            this._lastModifiedTime = lastModifiedTime;
            this._createTime = createTime;
            this._isContainer = isContainer;
            this._isAddressable = isAddressable;
            this._isDownloadable = isDownloadable;
            this._canRename = canRename;
            this._canDelete = canDelete;
            this._canMove = canMove;
            this._canCreate = canCreate;
            this._iconFile = iconFile;
            this._state = state;
            this._properties = properties;
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        public string ToolTip
        {
            get
            {
                return this._toolTip;
            }

            set
            {
                this._toolTip = value;
            }
        }

        public bool IsContainer
        {
            get
            {
                return this._isContainer;
            }

            set
            {
                this._isContainer = value;
            }
        }

        public RelativePath RelativePath
        {
            get
            {
                return this._relativePath;
            }

            set
            {
                this._relativePath = value;
            }
        }

        public string Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }

        public IconFile IconFile
        {
            get
            {
                return this._iconFile;
            }

            set
            {
                this._iconFile = value;
            }
        }

        public DateTime LastModifiedTime
        {
            get
            {
                return this._lastModifiedTime;
            }

            set
            {
                this._lastModifiedTime = value;
            }
        }

        public DateTime CreateTime
        {
            get
            {
                return this._createTime;
            }

            set
            {
                this._createTime = value;
            }
        }

        public bool IsAddressable
        {
            get
            {
                return this._isAddressable;
            }

            set
            {
                this._isAddressable = value;
            }
        }

        public bool IsDownloadable
        {
            get
            {
                return this._isDownloadable;
            }

            set
            {
                this._isDownloadable = value;
            }
        }

        public bool CanRename
        {
            get
            {
                return this._canRename;
            }

            set
            {
                this._canRename = value;
            }
        }

        public bool CanMove
        {
            get
            {
                return this._canMove;
            }

            set
            {
                this._canMove = value;
            }
        }

        public bool CanDelete
        {
            get
            {
                return this._canDelete;
            }

            set
            {
                this._canDelete = value;
            }
        }

        public bool CanCreate
        {
            get
            {
                return this._canCreate;
            }

            set
            {
                this._canCreate = value;
            }
        }

        public KeyValuePair[] State
        {
            get
            {
                return this._state;
            }

            set
            {
                this._state = value;
            }
        }

        public KeyValuePair[] Properties
        {
            get
            {
                return this._properties;
            }

            set
            {
                this._properties = value;
            }
        }

        public Item(string id, string name, string relativePath, DateTime lastModifiedTime, DateTime createTime, bool isContainer, bool isAddressable, bool isDownloadable, IconFile iconFile, KeyValuePair[] state, KeyValuePair[] properties)
            : this(id, name, string.Empty, relativePath, lastModifiedTime, createTime, isContainer, isAddressable, isDownloadable, true, true, true, true, iconFile, state, properties)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is null.
        /// </summary>
        /// <value><c>true</c> if this instance is null; otherwise, <c>false</c>.</value>
        public bool IsNull
        {
            get
            {
                if (Id == null &&
                    LastModifiedTime == DateTime.MinValue &&
                    IsAddressable == false &&
                    IsContainer == false &&
                    IsDownloadable == false &&
                    RelativePath == null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A NULL static property that the source control provider can use to represent an empty object.
        /// </summary>
        /// <value>The null.</value>
        public static Item Null
        {
            get
            {
                return new Item
                {
                    Id = null,
                    LastModifiedTime = DateTime.MinValue,
                    CreateTime = DateTime.MinValue,
                    IsAddressable = false,
                    IsDownloadable = false,
                    IsContainer = false,
                    RelativePath = null
                };
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct KeyValuePair
    {

        private string _key;

        private string _value;

        public KeyValuePair(string key, string value)
        {
            this._key = key;
            this._value = value;
        }

        public string Key
        {
            get
            {
                return this._key;
            }

            set
            {
                this._key = value;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct PropertyDefinition
    {

        private string _id;

        private string _formatString;

        private DataType _valueDataType;

        private DataType _displayDataType;

        private bool _isVisible;

        private DerivedPropertyId[] _derivedPropertyIds;

        public PropertyDefinition(string id, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible, DerivedPropertyId[] derivedPropertyIds)
        {
            this._id = id;
            this._formatString = formatString;
            this._valueDataType = valueDataType;
            this._displayDataType = displayDataType;
            this._isVisible = isVisible;
            this._derivedPropertyIds = derivedPropertyIds;
        }

        public string Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }

        public string FormatString
        {
            get
            {
                return this._formatString;
            }

            set
            {
                this._formatString = value;
            }
        }

        public DataType ValueDataType
        {
            get
            {
                return this._valueDataType;
            }

            set
            {
                this._valueDataType = value;
            }
        }

        public DataType DisplayDataType
        {
            get
            {
                return this._displayDataType;
            }

            set
            {
                this._displayDataType = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }

            set
            {
                this._isVisible = value;
            }
        }

        public DerivedPropertyId[] DerivedPropertyIds
        {
            get
            {
                return this._derivedPropertyIds;
            }

            set
            {
                this._derivedPropertyIds = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct PropertyValue
    {

        private string _itemId;

        private string _propertyDefinitionId;

        private object _value;

        private object _displayValue;

        public PropertyValue(string itemId, string propertyDefinitionId, object value, object displayValue)
        {
            this._itemId = itemId;
            this._propertyDefinitionId = propertyDefinitionId;
            this._value = value;
            this._displayValue = displayValue;
        }

        public string ItemId
        {
            get
            {
                return this._itemId;
            }

            set
            {
                this._itemId = value;
            }
        }

        public string PropertyDefinitionId
        {
            get
            {
                return this._propertyDefinitionId;
            }

            set
            {
                this._propertyDefinitionId = value;
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }

        public object DisplayValue
        {
            get
            {
                return this._displayValue;
            }

            set
            {
                this._displayValue = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProviderInitializationInformation
    {

        private string _rootPath;

        private FolderPath _workspaceLocation;

        private FolderPath _temporaryDirectory;

        private Guid _dataSourceInstanceId;

        private string _dataSourceInstanceName;

        private ICoreServices _coreServices;

        private ExternalMapping[] _externalMappings;

        private ExternalMapping[] _providerMappings;

        private ISettingsProvider _providerSettings;

        private ISecureSettingsProvider _providerSecureSettings;

        private ProxySettings _proxySettings;

        private string _coreIetfLanguageTag;

        private ConnectivityState _connectivityState;

        private DateTime _oldestFileAllowed;

        private SingleSignOnEnvironment _singleSignOnEnvironment;

        public ProviderInitializationInformation(string rootPath, FolderPath workspaceLocation, FolderPath temporaryDirectory, Guid dataSourceInstanceId, string dataSourceInstanceName, ICoreServices coreServices, ExternalMapping[] externalMappings, ExternalMapping[] providerMappings, ISettingsProvider providerSettings, ISecureSettingsProvider providerSecureSettings, ProxySettings proxySettings, string coreIetfLanguageTag, ConnectivityState connectivityState, DateTime oldestFileAllowed, SingleSignOnEnvironment singleSignOnEnvironment)
        {
            this._rootPath = rootPath;
            this._workspaceLocation = workspaceLocation;
            this._temporaryDirectory = temporaryDirectory;
            this._dataSourceInstanceId = dataSourceInstanceId;
            this._dataSourceInstanceName = dataSourceInstanceName;
            this._coreServices = coreServices;
            this._externalMappings = externalMappings;
            this._providerMappings = providerMappings;
            this._providerSettings = providerSettings;
            this._providerSecureSettings = providerSecureSettings;
            this._proxySettings = proxySettings;
            this._coreIetfLanguageTag = coreIetfLanguageTag;
            this._connectivityState = connectivityState;
            this._oldestFileAllowed = oldestFileAllowed;
            this._singleSignOnEnvironment = singleSignOnEnvironment;
        }

        public string RootPath
        {
            get
            {
                return this._rootPath;
            }

            set
            {
                this._rootPath = value;
            }
        }

        public FolderPath WorkspaceLocation
        {
            get
            {
                return this._workspaceLocation;
            }

            set
            {
                this._workspaceLocation = value;
            }
        }

        public ExternalMapping[] ExternalMappings
        {
            get
            {
                return this._externalMappings;
            }

            set
            {
                this._externalMappings = value;
            }
        }

        public ExternalMapping[] ProviderMappings
        {
            get
            {
                return this._providerMappings;
            }

            set
            {
                this._providerMappings = value;
            }
        }

        public FolderPath TemporaryDirectory
        {
            get
            {
                return this._temporaryDirectory;
            }

            set
            {
                this._temporaryDirectory = value;
            }
        }

        public ICoreServices CoreServices
        {
            get
            {
                return this._coreServices;
            }

            set
            {
                this._coreServices = value;
            }
        }

        public Guid DataSourceInstanceId
        {
            get
            {
                return this._dataSourceInstanceId;
            }

            set
            {
                this._dataSourceInstanceId = value;
            }
        }

        public string DataSourceInstanceName
        {
            get
            {
                return this._dataSourceInstanceName;
            }

            set
            {
                this._dataSourceInstanceName = value;
            }
        }

        public ISettingsProvider ProviderSettings
        {
            get
            {
                return this._providerSettings;
            }

            set
            {
                this._providerSettings = value;
            }
        }

        public ISecureSettingsProvider ProviderSecureSettings
        {
            get
            {
                return this._providerSecureSettings;
            }

            set
            {
                this._providerSecureSettings = value;
            }
        }

        public ProxySettings ProxySettings
        {
            get
            {
                return this._proxySettings;
            }

            set
            {
                this._proxySettings = value;
            }
        }

        public string CoreIetfLanguageTag
        {
            get
            {
                return this._coreIetfLanguageTag;
            }

            set
            {
                this._coreIetfLanguageTag = value;
            }
        }

        public ConnectivityState ConnectivityState
        {
            get
            {
                return this._connectivityState;
            }

            set
            {
                this._connectivityState = value;
            }
        }

        public DateTime OldestFileAllowed
        {
            get
            {
                return this._oldestFileAllowed;
            }

            set
            {
                this._oldestFileAllowed = value;
            }
        }

        public SingleSignOnEnvironment SingleSignOnEnvironment
        {
            get
            {
                return this._singleSignOnEnvironment;
            }

            set
            {
                this._singleSignOnEnvironment = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct Reference
    {

        private string _parentItemId;

        private string _childItemId;

        private string _referenceId;

        private bool _hasPathChanged;

        public Reference(string parentItemId, string childItemId, string referenceId, bool hasPathChanged)
        {
            this._parentItemId = parentItemId;
            this._childItemId = childItemId;
            this._referenceId = referenceId;
            this._hasPathChanged = hasPathChanged;
        }

        public string ParentItemId
        {
            get
            {
                return this._parentItemId;
            }

            set
            {
                this._parentItemId = value;
            }
        }

        public string ChildItemId
        {
            get
            {
                return this._childItemId;
            }

            set
            {
                this._childItemId = value;
            }
        }

        public string ReferenceId
        {
            get
            {
                return this._referenceId;
            }

            set
            {
                this._referenceId = value;
            }
        }

        public bool HasPathChanged
        {
            get
            {
                return this._hasPathChanged;
            }

            set
            {
                this._hasPathChanged = value;
            }
        }

        public override bool Equals(object obj)
        {
            Reference refObj = (Reference)obj;

            // compare the reference id for two references
            // Reference id should be equal if two objects are equal
            // if not null and the other one is null, return false
            if ((refObj.ReferenceId == null && this.ReferenceId != null) ||
                (refObj.ReferenceId != null && this.ReferenceId == null) ||
                (refObj.ParentItemId == null && this.ParentItemId != null) ||
                (refObj.ParentItemId != null && this.ParentItemId == null) ||
                (refObj.ChildItemId == null && this.ChildItemId != null) ||
                (refObj.ChildItemId != null && this.ChildItemId == null))
            {
                return false;
            }

            // If references are NULL return true
            if (refObj.ReferenceId == null && this.ReferenceId == null &&
                refObj.ParentItemId == null && this.ParentItemId == null &&
                refObj.ChildItemId == null && this.ChildItemId == null)
            {
                return true;
            }

            // the reference id should be equal if two objects are equal...
            return (refObj.ReferenceId.Equals(this.ReferenceId, StringComparison.OrdinalIgnoreCase) &&
                    refObj.ParentItemId.Equals(this.ParentItemId, StringComparison.OrdinalIgnoreCase) &&
                    refObj.ChildItemId.Equals(this.ChildItemId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(this.ReferenceId))
            {
                return 0;
            }

            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.ReferenceId);
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct RelativePath
    {

        private string _value;

        public RelativePath(string value)
        {
            this._value = value;
        }

        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }

        public static implicit operator string(RelativePath path)
        {
            return path.Value;
        }

        public static implicit operator RelativePath(string path)
        {
            return new RelativePath(path);
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct RelativePathToRelativePath
    {

        private RelativePath _path1;

        private RelativePath _path2;

        public RelativePathToRelativePath(RelativePath path1, RelativePath path2)
        {
            this._path1 = path1;
            this._path2 = path2;
        }

        public RelativePath Path1
        {
            get
            {
                return this._path1;
            }
        }

        public RelativePath Path2
        {
            get
            {
                return this._path2;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct TranslationResponse
    {

        private TranslationStatus _status;

        private FilePath _localPath;

        public TranslationResponse(TranslationStatus status, FilePath localPath)
        {
            this._status = status;
            this._localPath = localPath;
        }

        public TranslationStatus Status
        {
            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
            }
        }

        public FilePath LocalPath
        {
            get
            {
                return this._localPath;
            }

            set
            {
                this._localPath = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct TrayMenuItem
    {

        private string _displayName;

        private string _commandId;

        private bool _enabled;

        public TrayMenuItem(string displayName, string commandId, bool enabled)
        {
            this._displayName = displayName;
            this._commandId = commandId;
            this._enabled = enabled;
        }

        public string DisplayName
        {
            get
            {
                return this._displayName;
            }

            set
            {
                this._displayName = value;
            }
        }

        public string CommandId
        {
            get
            {
                return this._commandId;
            }

            set
            {
                this._commandId = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                this._enabled = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UpdatedReference
    {

        private string _id;

        private string _path;

        public UpdatedReference(string id, string path)
        {
            this._id = id;
            this._path = path;
        }

        public string Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }

        public string Path
        {
            get
            {
                return this._path;
            }

            set
            {
                this._path = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadResponse
    {

        private Item _newItem;

        private UploadedItemStatus _itemStatus;

        private KeyValuePair[] _versionIdentityProperties;

        public UploadResponse(Item newItem, UploadedItemStatus itemStatus, KeyValuePair[] versionIdentityProperties)
        {
            this._newItem = newItem;
            this._itemStatus = itemStatus;
            this._versionIdentityProperties = versionIdentityProperties;
        }

        public Item NewItem
        {
            get
            {
                return this._newItem;
            }

            set
            {
                this._newItem = value;
            }
        }

        public UploadedItemStatus ItemStatus
        {
            get
            {
                return this._itemStatus;
            }

            set
            {
                this._itemStatus = value;
            }
        }

        public KeyValuePair[] VersionIdentityProperties
        {
            get
            {
                return this._versionIdentityProperties;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadSettings
    {

        private int _numberOfThreadsToUse;

        private string _messageToUserForZeroThreads;

        public UploadSettings(int numberOfThreadsToUse, string messageToUserForZeroThreads)
        {
            this._numberOfThreadsToUse = numberOfThreadsToUse;
            this._messageToUserForZeroThreads = messageToUserForZeroThreads;
        }

        public int NumberOfThreadsToUse
        {
            get
            {
                return this._numberOfThreadsToUse;
            }

            set
            {
                this._numberOfThreadsToUse = value;
            }
        }

        public string MessageToUserForZeroThreads
        {
            get
            {
                return this._messageToUserForZeroThreads;
            }

            set
            {
                this._messageToUserForZeroThreads = value;
            }
        }
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum CommandStatus : int
    {
        Success,

        FailWithMessage,

        Async,

        Cancelled
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum CommandType : int
    {

        ModalBusinessLogic,

        ModalWithUserInterface,

        ModelessBusinessLogic,

        ModelessWithUserInterface
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum ConnectivityState : int
    {

        Online,

        Offline
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum DataFormatStatus : int
    {

        Supported,

        NotSupported,

        Incompatible
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum DataType : int
    {

        Boolean,

        DateTime,

        Decimal,

        ImageInfo,

        Long,

        String
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum FeatureAvailability : int
    {

        Hidden,

        Disabled,

        Enabled
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Flags()]
    public enum FileOperations : int
    {

        None = 0,

        Move = 1,

        Copy = 2
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface ICoreServices
    {

        ILogger Logger
        {
            get;
            set;
        }

        void ShowBalloonNotification(string title, string message, NotificationIcon iconType);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IDriveDataSource
    {
        DataSourceInformation GetInformation();

        void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation);

        Item[] GetChildren(ExecutionContext executionContext, Item parentItem, bool containerOnly);

        GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, Item[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings);

        ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data);

        Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Command[] currentCommands);

        CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context);

        Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path);

        Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);

        IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds);

        string GetProviderPermanentId(ExecutionContext executionContext);

        string GetItemPermanentId(ExecutionContext executionContext, Item item);

        DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath);

        UploadResponse Upload(ExecutionContext executionContext, Item container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties);

        CommandResult Delete(ExecutionContext executionContext, Item[] itemsToDelete);

        CommandResult Move(ExecutionContext executionContext, Item[] itemsToMove, Item targetLocation);

        CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName);

        GetReferenceResponse GetReferences(ExecutionContext executionContext, Item[] items);

        KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters);

        byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize);

        VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties);

        void SignOut(ExecutionContext executionContext);

        void SignIn(ExecutionContext executionContext);

        void SingleSignOnLoginStatusChanged(bool isLoggedIn);

        void About(ExecutionContext executionContext);

        string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem);

        KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path);

        AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations);

        string GetPropertyDisplayNameFromSystemName(string systemName);

        Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix);

        void Shutdown(ExecutionContext executionContext);

        TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, KeyValuePair[] customParameters);

        UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel);

        LockResponse LockFile(ExecutionContext executionContext, Item item);

        LockResponse UnlockFile(ExecutionContext executionContext, Item item);

        LockStatusResponse GetLockStatus(ExecutionContext executionContext, Item[] items);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IDriveDataSourceFactory
    {
        FactoryInformation GetInformation();

        void InitializeInstance(ICoreServices coreServices, ProxySettings proxySettings, FolderPath defaultWorkspaceRootDirectory, string coreIetfLanguageTag, ConnectivityState connectivityState, HostInformation hostInformation);

        TrayMenuItem[] GetCustomTrayMenus();

        void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId);

        Drive[] GetFixedDrives(ExecutionContext executionContext);

        Drive CreateUserDrive(ExecutionContext executionContext);

        Drive CreateUserDriveSilently(ExecutionContext executionContext, string driveName, FolderPath workspaceLocation, KeyValuePair[] properties);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IIcon
    {
        byte[] Content
        {
            get;
        }

        IconFile File
        {
            get;
        }
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface ILogger
    {
        void Log(LogType logType, Identifier[] tags, KeyValuePair[] customProperties, string messageTemplate, Identifier[] propertyValues);
    }
}
