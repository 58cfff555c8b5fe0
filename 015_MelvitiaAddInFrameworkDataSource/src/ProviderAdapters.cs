#pragma warning disable 1591

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockResponseAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse(contract.ItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResultAddInAdapter.ContractToViewAdapter(contract.Result), contract.Message);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse(view.ItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResultAddInAdapter.ViewToContractAdapter(view.Result), view.Message);
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockResponseArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockResultAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult)(view));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockResultArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResultAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResult[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResult[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResultAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStateAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState)(view));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStateArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStateAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockState[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockState[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStateAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStatusAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus(contract.ItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStateAddInAdapter.ContractToViewAdapter(contract.State), contract.LockOwner, contract.LockTime, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FeatureAvailabilityAddInAdapter.ContractToViewAdapter(contract.CanLock), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FeatureAvailabilityAddInAdapter.ContractToViewAdapter(contract.CanUnlock), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.ExceptionProperties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus(view.ItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStateAddInAdapter.ViewToContractAdapter(view.State), view.LockOwner, view.LockTime, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FeatureAvailabilityAddInAdapter.ViewToContractAdapter(view.CanLock), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FeatureAvailabilityAddInAdapter.ViewToContractAdapter(view.CanUnlock), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.ExceptionProperties));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStatusArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatus[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatus[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStatusResponseAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusArrayAddInAdapter.ContractToViewAdapter(contract.Status));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusArrayAddInAdapter.ViewToContractAdapter(view.Status));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LockStatusResponseArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusResponseAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LogTypeAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType)(view));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LogTypeArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LogTypeAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LogTypeAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class MissingReferenceAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference(contract.ParentItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(contract.MissingChildPath), contract.ReferenceId);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference(view.ParentItemId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(view.MissingChildPath), view.ReferenceId);
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class MissingReferenceArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.MissingReferenceAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.MissingReference[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.MissingReference[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.MissingReferenceAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class NotificationIconAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon)(view));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class NotificationIconArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.NotificationIconAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.NotificationIconAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangeErrorAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(contract.RelativePath), contract.Exception);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(view.RelativePath), view.Exception);
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangeErrorArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangeErrorAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChangeError[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangeErrorAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangesAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(contract.RelativePaths), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(contract.RelativeFoldersPaths), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangeErrorArrayAddInAdapter.ContractToViewAdapter(contract.Exceptions));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(view.RelativePaths), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(view.RelativeFoldersPaths), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangeErrorArrayAddInAdapter.ViewToContractAdapter(view.Exceptions));
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class OfflineComputedChangesArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges[] temp = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangesAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return temp;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[] temp = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.OfflineComputedChanges[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                temp[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.OfflineComputedChangesAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return temp;
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class PropertyDefinitionAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition(contract.Id, contract.FormatString, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataTypeAddInAdapter.ContractToViewAdapter(contract.ValueDataType), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataTypeAddInAdapter.ContractToViewAdapter(contract.DisplayDataType), contract.IsVisible, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DerivedPropertyIdArrayAddInAdapter.ContractToViewAdapter(contract.DerivedPropertyIds));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract(view.Id, view.FormatString, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataTypeAddInAdapter.ViewToContractAdapter(view.ValueDataType), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataTypeAddInAdapter.ViewToContractAdapter(view.DisplayDataType), view.IsVisible, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DerivedPropertyIdArrayAddInAdapter.ViewToContractAdapter(view.DerivedPropertyIds));
        }
    }
}
