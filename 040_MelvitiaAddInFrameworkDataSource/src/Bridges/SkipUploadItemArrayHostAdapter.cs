using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class SkipUploadItemArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem[] ContractToViewAdapter(SkipUploadItem[] contract)
        {
            if (contract == null)
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem[contract.Length];
            for (int i1 = 0; (i1 < contract.Length); i1 = (i1 + 1))
            {
                view[i1] = SkipUploadItemHostAdapter.ContractToViewAdapter(contract[i1]);
            }
            return view;
        }

        public static SkipUploadItem[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.SkipUploadItem[] view)
        {
            if (view == null)
            {
                return null;
            }
            SkipUploadItem[] contract = new SkipUploadItem[view.Length];
            for (int i1 = 0; (i1 < view.Length); i1 = (i1 + 1))
            {
                contract[i1] = SkipUploadItemHostAdapter.ViewToContractAdapter(view[i1]);
            }
            return contract;
        }
    }
}
