namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.FileProperties
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;

    using JALVIREX.AddIns.Contracts;

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct BlockPropertyCfg : IBlockPropertyCfg
    {
        #region Fields

        private bool _supportsBlockProperty;
        private IList<string> _blockFilterNames;

        #endregion

        #region Constructors and Destructors

        IEnumerable<string> IBlockPropertyCfg.BlockFilterNames => BlockFilterNames;

        public BlockPropertyCfg(bool supportsBlockProperty, IList<string> blockFilterNames)
        {
            _supportsBlockProperty = supportsBlockProperty;
            _blockFilterNames = blockFilterNames;
        }

        #endregion

        #region Properties

        public bool SupportsBlockProperty
        {
            get { return _supportsBlockProperty; }
        }

        public IList<string> BlockFilterNames
        {
            get { return _blockFilterNames; }
            set { _blockFilterNames = value; }
        }

        #endregion
    }
}
