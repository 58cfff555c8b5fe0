namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [AddInAdapterAttribute()]
    public class ICoreServicesViewToContractAddInAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices
    {
        
        private Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices _view;
        
        public ICoreServicesViewToContractAddInAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices view)
        {
            this._view = view;
        }
        
        public Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger Logger
        {
            get
            {
                return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ILoggerAddInAdapter.ViewToContractAdapter(this._view.Logger);
            }
            set
            {
                _view.Logger = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ILoggerAddInAdapter.ContractToViewAdapter(value);
            }
        }
        
        public virtual void ShowBalloonNotification(string title, string message, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.NotificationIcon iconType)
        {
            this._view.ShowBalloonNotification(title, message, NotificationIconAddInAdapter.ContractToViewAdapter(iconType));
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices GetSourceView()
        {
            return this._view;
        }
    }
}
