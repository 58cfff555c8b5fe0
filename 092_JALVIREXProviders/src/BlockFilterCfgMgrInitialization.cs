using Autodesk.Common.Exceptions;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Provides the ability to initialize a <see cref="IBlockFilterCfgMgr"/> late.
    /// </summary>
    public sealed class BlockFilterCfgMgrInitialization : IBlockFilterCfgMgrInitialization, IBlockFilterCfgMgr
    {
        //note: intentionally not taking in a provider, because this created before the provider in DI

        private IBlockFilterCfgMgr? _blockFilterCfgMgr;

        /// <summary>
        /// The BlockFilterCfgMgr to operate on.
        /// </summary>
        private IBlockFilterCfgMgr BlockFilterCfgMgr => _blockFilterCfgMgr
            .GetNonNullOrThrowWithCustomMessage(nameof(_blockFilterCfgMgr),
                $"BlockFilterCfg accessed unexectedly before {nameof(IBlockFilterCfgMgrInitialization.SetBlockFilterCfgMgr)} was called",
                $"{nameof(BlockFilterCfgMgr)}");

        /// <inheritdoc />
        public IBlockFilterCfg? BlockFilterConfig => _blockFilterCfgMgr?.BlockFilterConfig;

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetBlockConfigNames => this.BlockFilterCfgMgr.GetBlockConfigNames;

        /// <inheritdoc />
        public void Update(IEnumerable<string> blockNames) => this.BlockFilterCfgMgr.Update(blockNames);

        /// <inheritdoc />
        public bool IsFilteredBlockProperty(string propertySetId) => this.BlockFilterCfgMgr.IsFilteredBlockProperty(propertySetId);

        /// <inheritdoc />
        public IBlockFilter? GetBlockFilterByGuid(string guid) => this.BlockFilterCfgMgr.GetBlockFilterByGuid(guid);

        /// <inheritdoc />
        public void SetBlockFilterCfgMgr(IBlockFilterCfgMgr blockFilterCfgMgr) =>
            _blockFilterCfgMgr = blockFilterCfgMgr ?? throw new ArgumentNullException(nameof(blockFilterCfgMgr));
    }
}
