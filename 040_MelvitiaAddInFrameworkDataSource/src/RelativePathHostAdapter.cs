/*
 * Converts one relative path between contract and host view form by reading its Value and passing
 * it to the constructor of the other type, with no change to the value itself.
 */
using System.AddIn.Contract;
using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region RelativePathHostAdapter
    /// <summary>Adapts the host view to the contract of the RelativePath</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class RelativePathHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts RelativePath contract to RelativePath view.</summary>
        public static RelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath contract)
        {
            // RelativePathToRelativePathHostAdapter and RelativePathArrayHostAdapter call this for
            // each path they convert.
            return new RelativePath(contract.Value);
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts RelativePath view to RelativePath contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath ViewToContractAdapter(RelativePath view)
        {
            // Mirrors the method above, so both types must keep a Value of matching type.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath(view.Value);
        }
        #endregion
    }
    #endregion
}
