namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class KeyValuePairHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair(contract.Key, contract.Value);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair(view.Key, view.Value);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockResponseArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockResponseHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse(contract.ItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResultHostAdapter.ContractToViewAdapter(contract.Result), contract.Message);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse(view.ItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResultHostAdapter.ViewToContractAdapter(view.Result), view.Message);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockResultArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResultHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResultHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockResultHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResult view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult)(view));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStateArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStateHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStateHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStateHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState)(view));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStatusArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStatusHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus(contract.ItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStateHostAdapter.ContractToViewAdapter(contract.State), contract.LockOwner, contract.LockTime, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ContractToViewAdapter(contract.CanLock), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ContractToViewAdapter(contract.CanUnlock), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.ExceptionProperties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus(view.ItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStateHostAdapter.ViewToContractAdapter(view.State), view.LockOwner, view.LockTime, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ViewToContractAdapter(view.CanLock), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ViewToContractAdapter(view.CanUnlock), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.ExceptionProperties));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStatusResponseArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LockStatusResponseHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusArrayHostAdapter.ContractToViewAdapter(contract.Status));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusArrayHostAdapter.ViewToContractAdapter(view.Status));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LogTypeArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LogTypeHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LogTypeHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LogTypeHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType)(view));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class MissingReferenceArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.MissingReferenceHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.MissingReferenceHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class MissingReferenceHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference(contract.ParentItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ContractToViewAdapter(contract.MissingChildPath), contract.ReferenceId);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.MissingReference view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference(view.ParentItemId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(view.MissingChildPath), view.ReferenceId);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class NotificationIconArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.NotificationIconHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.NotificationIconHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class NotificationIconHostAdapter {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon contract) {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.NotificationIcon view) {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon)(view));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangeErrorArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangeErrorHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangeErrorHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangeErrorHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ContractToViewAdapter(contract.RelativePath), contract.Exception);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChangeError view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(view.RelativePath), view.Exception);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangesArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangesHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangesHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangesHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges contract) {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(contract.RelativePaths), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(contract.RelativeFoldersPaths), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangeErrorArrayHostAdapter.ContractToViewAdapter(contract.Exceptions));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges view) {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(view.RelativePaths), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(view.RelativeFoldersPaths), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.OfflineComputedChangeErrorArrayHostAdapter.ViewToContractAdapter(view.Exceptions));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class PropertyDefinitionArrayHostAdapter {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] contract) {
            if ((contract == null)) {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1)) {
                view[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition[] view) {
            if ((view == null)) {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1)) {
                contract[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.PropertyDefinitionHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
}
