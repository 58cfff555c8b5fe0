using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ILoggerViewToContractHostAdapter : ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger, System.AddIn.Contract.IContract
    {
        
        private Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger _view;
        
        public ILoggerViewToContractHostAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger view)
        {
            this._view = view;
        }
        
        public virtual void Log(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.LogType logType, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] tags, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customProperties, string messageTemplate, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] propertyValues)
        {
            this._view.Log(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LogTypeHostAdapter.ContractToViewAdapter(logType), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ContractToViewAdapter(tags), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(customProperties), messageTemplate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ContractToViewAdapter(propertyValues));
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger GetSourceView()
        {
            return this._view;
        }
    }
}
