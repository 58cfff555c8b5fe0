using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ICoreServicesContractToViewAddInAdapter : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices
    {
        Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices _contract;
        System.AddIn.Pipeline.ContractHandle _handle;
        
        static ICoreServicesContractToViewAddInAdapter()
        {
        }
        
        public ICoreServicesContractToViewAddInAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices contract)
        {
            _contract = contract;
            _handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ILogger Logger
        {
            get
            {
                return ILoggerAddInAdapter.ContractToViewAdapter(_contract.Logger);
            }
            set
            {
                _contract.Logger = ILoggerAddInAdapter.ViewToContractAdapter(value);
            }
        }
        
        public void ShowBalloonNotification(string title, string message, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.NotificationIcon iconType)
        {
            _contract.ShowBalloonNotification(title, message, NotificationIconAddInAdapter.ViewToContractAdapter(iconType));
        }

        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices GetSourceContract()
        {
            return _contract;
        }
    }
}
