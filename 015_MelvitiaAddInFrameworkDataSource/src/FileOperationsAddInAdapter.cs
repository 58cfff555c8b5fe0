using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FileOperationsAddInAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations contract)
        {
            return (Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations)contract;
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations view)
        {
            return (Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations)view;
        }
    }
}
