using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IBridgeProviderViewToContractHostAdapter : ContractBase, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider
    {
        private IBridgeProvider _view;

        public IBridgeProviderViewToContractHostAdapter(IBridgeProvider view)
        {
            _view = view;
        }

        public Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation ProviderInformation
        {
            get { return BridgeProviderInformationHostAdapter.ViewToContractAdapter(_view.ProviderInformation); }
        }

        public virtual Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, String method, Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
        {
            return KeyValuePairArrayHostAdapter.ViewToContractAdapter(_view.ExecuteMethod(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ContractToViewAdapter(parameters)));
        }

        public virtual Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(_view.GetItemsByPaths(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(paths)));
        }

        public virtual Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, String localFileName, DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] propertiesFromDownload)
        {
            return VersionInformationHostAdapter.ViewToContractAdapter(_view.GetVersionInformation(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), localFileName, createDate, originalLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ContractToViewAdapter(propertiesFromDownload)));
        }

        internal IBridgeProvider GetSourceView()
        {
            return _view;
        }
    }
}
