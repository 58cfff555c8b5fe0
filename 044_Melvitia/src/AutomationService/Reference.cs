namespace AutomationService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// ProviderFault Data Structure
    /// Namespace: http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="ProviderFault", Namespace="http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    public class ProviderFault : object {
        
        private string DetailsField;
        
        private string ExpectedErrorCodeField;
        
        private string ExpectedErrorSourceField;
        
        private bool IsAuthenticationFaultField;
        
        private string ProviderField;
        
        private string ReasonField;
        
        private bool UserCancelledAuthenticationField;
        
        [DataMember()]
        public string Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
        
        [DataMember()]
        public string ExpectedErrorCode {
            get {
                return this.ExpectedErrorCodeField;
            }
            set {
                this.ExpectedErrorCodeField = value;
            }
        }
        
        [DataMember()]
        public string ExpectedErrorSource {
            get {
                return this.ExpectedErrorSourceField;
            }
            set {
                this.ExpectedErrorSourceField = value;
            }
        }
        
        [DataMember()]
        public bool IsAuthenticationFault {
            get {
                return this.IsAuthenticationFaultField;
            }
            set {
                this.IsAuthenticationFaultField = value;
            }
        }
        
        [DataMember()]
        public string Provider {
            get {
                return this.ProviderField;
            }
            set {
                this.ProviderField = value;
            }
        }
        
        [DataMember()]
        public string Reason {
            get {
                return this.ReasonField;
            }
            set {
                this.ReasonField = value;
            }
        }
        
        [DataMember()]
        public bool UserCancelledAuthentication {
            get {
                return this.UserCancelledAuthenticationField;
            }
            set {
                this.UserCancelledAuthenticationField = value;
            }
        }
    }
    
    /// <summary>
    /// MelvitiaFault Data Structure
    /// Namespace: http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="MelvitiaFault", Namespace="http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    public class MelvitiaFault : object {
        
        private string DetailsField;
        
        private string ExpectedErrorCodeField;
        
        private string ExpectedErrorSourceField;
        
        [DataMember()]
        public string Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
        
        [DataMember()]
        public string ExpectedErrorCode {
            get {
                return this.ExpectedErrorCodeField;
            }
            set {
                this.ExpectedErrorCodeField = value;
            }
        }
        
        [DataMember()]
        public string ExpectedErrorSource {
            get {
                return this.ExpectedErrorSourceField;
            }
            set {
                this.ExpectedErrorSourceField = value;
            }
        }
    }
    
    /// <summary>
    /// ExecutionContext Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="ExecutionContext", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class ExecutionContext : object {
        
        private nint ParentWindowHandleField;
        
        [DataMember()]
        public nint ParentWindowHandle {
            get {
                return this.ParentWindowHandleField;
            }
            set {
                this.ParentWindowHandleField = value;
            }
        }
    }
    
    /// <summary>
    /// KeyValueProperty Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="KeyValueProperty", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class KeyValueProperty : object {
        
        private string KeyField;
        
        private string ValueField;
        
        [DataMember()]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                this.KeyField = value;
            }
        }
        
        [DataMember()]
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    /// <summary>
    /// ExternalDataObject Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="ExternalDataObject", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class ExternalDataObject : object {
        
        private string DataField;
        
        private string FileNameField;
        
        [DataMember()]
        public string Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [DataMember()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
            }
        }
    }
    
    /// <summary>
    /// ItemId Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="ItemId", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class ItemId : object {
        
        private string DataField;
        
        [DataMember()]
        public string Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
    }
    
    /// <summary>
    /// CommandResult Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="CommandResult", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class CommandResult : object {
        
        private bool IsFullReloadRequiredField;
        
        private Item[] ItemsCreatedField;
        
        private Item[] ItemsDeletedField;
        
        private Item[] ItemsRequiringRefreshField;
        
        private Item[] ItemsUpdatedField;
        
        private bool RefreshItemsRecursivelyField;
        
        private CommandStatus StatusField;
        
        [DataMember()]
        public bool IsFullReloadRequired {
            get {
                return this.IsFullReloadRequiredField;
            }
            set {
                this.IsFullReloadRequiredField = value;
            }
        }
        
        [DataMember()]
        public Item[] ItemsCreated {
            get {
                return this.ItemsCreatedField;
            }
            set {
                this.ItemsCreatedField = value;
            }
        }
        
        [DataMember()]
        public Item[] ItemsDeleted {
            get {
                return this.ItemsDeletedField;
            }
            set {
                this.ItemsDeletedField = value;
            }
        }
        
        [DataMember()]
        public Item[] ItemsRequiringRefresh {
            get {
                return this.ItemsRequiringRefreshField;
            }
            set {
                this.ItemsRequiringRefreshField = value;
            }
        }
        
        [DataMember()]
        public Item[] ItemsUpdated {
            get {
                return this.ItemsUpdatedField;
            }
            set {
                this.ItemsUpdatedField = value;
            }
        }
        
        [DataMember()]
        public bool RefreshItemsRecursively {
            get {
                return this.RefreshItemsRecursivelyField;
            }
            set {
                this.RefreshItemsRecursivelyField = value;
            }
        }
        
        [DataMember()]
        public CommandStatus Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
    }
    
    /// <summary>
    /// Item Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="Item", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class Item : object {
        
        private bool CanCreateField;
        
        private bool CanDeleteField;
        
        private bool CanMoveField;
        
        private bool CanRenameField;
        
        private System.Guid DataSourceIdField;
        
        private ItemId IdField;
        
        private bool IsContainerField;
        
        private bool IsInCacheField;
        
        private bool IsOnServerField;
        
        private System.DateTime LastModifiedDateField;
        
        private string NameField;
        
        private string RelativePathField;
        
        private string ShellPathField;
        
        [DataMember()]
        public bool CanCreate {
            get {
                return this.CanCreateField;
            }
            set {
                this.CanCreateField = value;
            }
        }
        
        [DataMember()]
        public bool CanDelete {
            get {
                return this.CanDeleteField;
            }
            set {
                this.CanDeleteField = value;
            }
        }
        
        [DataMember()]
        public bool CanMove {
            get {
                return this.CanMoveField;
            }
            set {
                this.CanMoveField = value;
            }
        }
        
        [DataMember()]
        public bool CanRename {
            get {
                return this.CanRenameField;
            }
            set {
                this.CanRenameField = value;
            }
        }
        
        [DataMember()]
        public System.Guid DataSourceId {
            get {
                return this.DataSourceIdField;
            }
            set {
                this.DataSourceIdField = value;
            }
        }
        
        [DataMember()]
        public ItemId Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [DataMember()]
        public bool IsContainer {
            get {
                return this.IsContainerField;
            }
            set {
                this.IsContainerField = value;
            }
        }
        
        [DataMember()]
        public bool IsInCache {
            get {
                return this.IsInCacheField;
            }
            set {
                this.IsInCacheField = value;
            }
        }
        
        [DataMember()]
        public bool IsOnServer {
            get {
                return this.IsOnServerField;
            }
            set {
                this.IsOnServerField = value;
            }
        }
        
        [DataMember()]
        public System.DateTime LastModifiedDate {
            get {
                return this.LastModifiedDateField;
            }
            set {
                this.LastModifiedDateField = value;
            }
        }
        
        [DataMember()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMember()]
        public string RelativePath {
            get {
                return this.RelativePathField;
            }
            set {
                this.RelativePathField = value;
            }
        }
        
        [DataMember()]
        public string ShellPath {
            get {
                return this.ShellPathField;
            }
            set {
                this.ShellPathField = value;
            }
        }
    }
    
    /// <summary>
    /// CloudReferenceResult Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="CloudReferenceResult", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class CloudReferenceResult : object {
        
        private ItemId ChildItemIdField;
        
        private bool HasPathChangedField;
        
        private ItemId ParentItemIdField;
        
        private string ReferenceIdField;
        
        [DataMember()]
        public ItemId ChildItemId {
            get {
                return this.ChildItemIdField;
            }
            set {
                this.ChildItemIdField = value;
            }
        }
        
        [DataMember()]
        public bool HasPathChanged {
            get {
                return this.HasPathChangedField;
            }
            set {
                this.HasPathChangedField = value;
            }
        }
        
        [DataMember()]
        public ItemId ParentItemId {
            get {
                return this.ParentItemIdField;
            }
            set {
                this.ParentItemIdField = value;
            }
        }
        
        [DataMember()]
        public string ReferenceId {
            get {
                return this.ReferenceIdField;
            }
            set {
                this.ReferenceIdField = value;
            }
        }
    }
    
    /// <summary>
    /// LocalReferenceResult Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/DesktopConnectorService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="LocalReferenceResult", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class LocalReferenceResult : object {
        
        private string ReferencePathField;
        
        [DataMember()]
        public string ReferencePath {
            get {
                return this.ReferencePathField;
            }
            set {
                this.ReferencePathField = value;
            }
        }
    }
}
