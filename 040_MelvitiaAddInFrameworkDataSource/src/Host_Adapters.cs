namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters {
    
    
    [System.AddIn.Pipeline.HostAdapterAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ICoreServicesContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices _contract;
        
        private System.AddIn.Pipeline.ContractHandle _handle;
        
        public ICoreServicesContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices contract) {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger Logger {
            get {
                return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerHostAdapter.ContractToViewAdapter(this._contract.Logger);
            }
            set {
                this._contract.Logger = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerHostAdapter.ViewToContractAdapter(value);
            }
        }
        
        public void ShowBalloonNotification(string title, string message, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon iconType) {
            this._contract.ShowBalloonNotification(title, message, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.NotificationIconHostAdapter.ViewToContractAdapter(iconType));
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices GetSourceContract() {
            return this._contract;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ICoreServicesViewToContractHostAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices {
        
        private Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices _view;
        
        public ICoreServicesViewToContractHostAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices view) {
            this._view = view;
        }
        
        public Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger Logger {
            get {
                return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerHostAdapter.ViewToContractAdapter(this._view.Logger);
            }
            set {
                this._view.Logger = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerHostAdapter.ContractToViewAdapter(value);
            }
        }
        
        public virtual void ShowBalloonNotification(string title, string message, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon iconType) {
            this._view.ShowBalloonNotification(title, message, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.NotificationIconHostAdapter.ContractToViewAdapter(iconType));
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices GetSourceView() {
            return this._view;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ICoreServicesHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices contract) {
            if ((contract == null)) {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) 
                        && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesViewToContractHostAdapter)))) {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices view) {
            if ((view == null)) {
                return null;
            }
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesContractToViewHostAdapter))) {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ICoreServicesViewToContractHostAdapter(view);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class HostInformationHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation(contract.VersionNumber, contract.Ring, contract.Bitness, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.SingleSignOnEnvironmentHostAdapter.ContractToViewAdapter(contract.SingleSignOnEnvironment));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation(view.VersionNumber, view.Ring, view.Bitness, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.SingleSignOnEnvironmentHostAdapter.ViewToContractAdapter(view.SingleSignOnEnvironment));
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertySettingsHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings(contract.ThumbnailSize);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings(view.ThumbnailSize);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertyResponseHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyValueArrayHostAdapter.ContractToViewAdapter(contract.ItemProperties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyValueArrayHostAdapter.ViewToContractAdapter(view.ItemProperties));
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IconFileHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile(contract.FullPath, contract.Index);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile(view.FullPath, view.Index);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FilePathHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath(contract.Value);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath(view.Value);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderRelativePathHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath(contract.Value);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath(view.Value);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderPathHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath(contract.Value);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath(view.Value);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceErrorHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError(contract.ProviderName, contract.FileName, contract.Exception);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError(view.ProviderName, view.FileName, view.Exception);
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FileOperationsHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations)(view));
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceResponseHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(contract.Items), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferenceArrayHostAdapter.ContractToViewAdapter(contract.References), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.MissingReferenceArrayHostAdapter.ContractToViewAdapter(contract.MissingReferences), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceErrorArrayHostAdapter.ContractToViewAdapter(contract.ReferenceErrors), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(contract.ItemsAlreadyInTargetWorkspace));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(view.Items), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferenceArrayHostAdapter.ViewToContractAdapter(view.References), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.MissingReferenceArrayHostAdapter.ViewToContractAdapter(view.MissingReferences), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceErrorArrayHostAdapter.ViewToContractAdapter(view.ReferenceErrors), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(view.ItemsAlreadyInTargetWorkspace));
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FilePathArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderRelativePathArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderPathArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderPathHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderPathHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class HostInformationArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.HostInformationHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.HostInformation[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.HostInformationHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FileOperationsArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FileOperationsHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FileOperationsHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IconFileArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceErrorArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceErrorHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceError[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceErrorHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertySettingsArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertySettingsHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertySettingsHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetPropertyResponseArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertyResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertyResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceResponseArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse[] value = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return value;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[] value = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                value[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return value;
        }
    }
}
