using JALVIREX.AddIns.Contracts;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    /// <summary>
    /// Specifies block-related configuration for a file property provider.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2302:FlagServiceProviders", Justification = "by design")]
    [SuppressMessage("Maintainability", "HAA0503:Explicit allocation of IEnumerator", Justification = "<Pending>")]
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct BlockPropertyCfg : IBlockPropertyCfg
    {
        #region Fields
        private bool _supportsBlockProperty;
        private IList<string> _blockFilterNames;
        #endregion

        public BlockPropertyCfg(bool supportsBlockProperty, IList<string> blockFilterNames)
        {
            _supportsBlockProperty = supportsBlockProperty;
            _blockFilterNames = blockFilterNames;
        }

        #region Properties
        public bool SupportsBlockProperty => _supportsBlockProperty;
        public IList<string> BlockFilterNames
        {
            get
            {
                return _blockFilterNames;
            }
            set
            {
                _blockFilterNames = value;
            }
        }
        IEnumerable<string> IBlockPropertyCfg.BlockFilterNames => BlockFilterNames;
        #endregion
    }
}
