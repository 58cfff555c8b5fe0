using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DownloadResponseAddInAdapter
    {
        public static DownloadResponse ContractToViewAdapter(Contracts.DownloadResponse contract)
        {
            return new DownloadResponse(KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.VersionIdentityProperties));
        }

        public static Contracts.DownloadResponse ViewToContractAdapter(DownloadResponse view)
        {
            return new Contracts.DownloadResponse(KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.VersionIdentityProperties));
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DownloadResponseArrayAddInAdapter
    {
        public static DownloadResponse[] ContractToViewAdapter(Contracts.DownloadResponse[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new DownloadResponse[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = DownloadResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.DownloadResponse[] ViewToContractAdapter(DownloadResponse[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.DownloadResponse[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = DownloadResponseAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
