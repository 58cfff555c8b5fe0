/*
 * Converts a pair of relative paths between contract and host view form. Path1 and Path2 are
 * converted separately through RelativePathHostAdapter and then passed to the constructor of the
 * other type.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region RelativePathToRelativePathHostAdapter
    /// <summary>Adapts the host view to the contract of the RelativePathToRelativePath</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class RelativePathToRelativePathHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts RelativePathToRelativePath contract to RelativePathToRelativePath view.</summary>
        public static RelativePathToRelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath contract)
        {
            // Both paths go through the same adapter and come out as the same type, so only their
            // position in the argument list keeps Path1 first and Path2 second.
            return new RelativePathToRelativePath(RelativePathHostAdapter.ContractToViewAdapter(contract.Path1), RelativePathHostAdapter.ContractToViewAdapter(contract.Path2));
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts RelativePathToRelativePath view to RelativePathToRelativePath contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath ViewToContractAdapter(RelativePathToRelativePath view)
        {
            // Mirrors the line above in the contract direction, with the same order.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath(RelativePathHostAdapter.ViewToContractAdapter(view.Path1), RelativePathHostAdapter.ViewToContractAdapter(view.Path2));
        }
        #endregion
    }
    #endregion
}
