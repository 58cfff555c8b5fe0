/*
 * Turns block filter configuration into native engine filter objects. For properties that belong
 * to a filtered block, it also builds a read-only property definition named after the block. The
 * two public methods are independent: both read the same configuration manager interface and
 * create objects through the factories injected in the constructor.
 */
using Autodesk.Common.Exceptions;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Linq;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    public sealed class BlockPropertyUtils : IBlockPropertyUtils
    {
        #region IBlockPropertyUtils members

        public BlockPropertyUtils(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory, IDBXEngineWrapperFactory dbxEngineWrapperFactory)
        {
            _dbxEngineWrapperFactory = dbxEngineWrapperFactory;
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
        }

        public DBXEngineWrapper.IBlockFilter[] GetBlockFilters(IBlockFilterCfgMgr blockFilterCfgMgr)
        {
            DBXEngineWrapper.IBlockFilter[] blockFilters = null;
            // Returns null, not an empty array, when the manager or its config is null.
            if (blockFilterCfgMgr?.BlockFilterConfig != null)
            {
                // One output slot per configured DWG filter, filled in the collection's
                // enumeration order.
                blockFilters = new DBXEngineWrapper.IBlockFilter[blockFilterCfgMgr.BlockFilterConfig.DwgBlockFilters.Count];
                for (var index = 0; index < blockFilters.Length; index++)
                {
                    var blockFilter = blockFilterCfgMgr.BlockFilterConfig.DwgBlockFilters.ElementAt(index);
                    // The cast to the concrete JALVIREX.Providers.BlockFilter is what reaches
                    // ExtractAttributePrompt, so any other filter type in the config throws
                    // InvalidCastException here.
                    blockFilters[index] = _dbxEngineWrapperFactory.CreateBlockFilter(blockFilter.BlockName, blockFilter.GUID, ((JALVIREX.Providers.BlockFilter)blockFilter).ExtractAttributePrompt);
                }
            }
            return blockFilters;
        }

        public bool TryGetBlockPropertyDef(IFileProperty srcPropDef, IBlockFilterCfgMgr blockFilterCfg, string providerId, out IFileProperty blockPropDef)
        {
            // The out value defaults to the source definition, so callers still get a usable
            // property when false is returned.
            blockPropDef = srcPropDef;
            bool bIsDefined = srcPropDef.IsDefined;
            // A replacement is made only for an undefined property whose set id names a filtered
            // block. Defined properties, and properties without a set id, pass through unchanged.
            if (!bIsDefined && blockFilterCfg != null && srcPropDef.PropSetId != null && blockFilterCfg.IsFilteredBlockProperty(srcPropDef.PropSetId))
            {
                var blockFilter = blockFilterCfg.GetBlockFilterByGuid(srcPropDef.PropSetId);
                // Throws if the config reports the set id as filtered but has no filter for that
                // GUID.
                ExceptionUtils.GetNonNullOrThrow(blockFilter, nameof(blockFilter), nameof(TryGetBlockPropertyDef));
                // Block "TitleBlock" and property id "Sheet" give "TitleBlock.Sheet", which is
                // passed for both name arguments below.
                string propName = blockFilter.BlockName + "." + srcPropDef.PropId;
                // The new definition is read-only and carries the caller's provider id.
                blockPropDef = _fileOperationProviderTypesFactory.CreateFileProperty(srcPropDef.PropId, srcPropDef.PropSetId, srcPropDef.PropertyDataType, default(object),
                                                                                     propName, propName, ReadWriteEnum.Read, false, false, default(ClassificationEnum),
                                                                                     string.Empty, null, providerId, true, null);
                return true;
            }
            return false;
        }

        #endregion

        #region Privates

        private IDBXEngineWrapperFactory _dbxEngineWrapperFactory;
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;

        #endregion
    }
}
