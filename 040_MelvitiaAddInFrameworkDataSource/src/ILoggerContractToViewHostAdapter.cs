using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [HostAdapter]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ILoggerContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger _contract;
        
        private ContractHandle _handle;
        
        static ILoggerContractToViewHostAdapter()
        {
        }
        
        public ILoggerContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle((System.AddIn.Contract.IContract)contract);
        }
        
        public void Log(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType logType, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] tags, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] customProperties, string messageTemplate, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] propertyValues)
        {
            this._contract.Log(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LogTypeHostAdapter.ViewToContractAdapter(logType), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ViewToContractAdapter(tags), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(customProperties), messageTemplate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ViewToContractAdapter(propertyValues));
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger GetSourceContract()
        {
            return this._contract;
        }
    }
}
