using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    /// <summary>
    /// Turns the block filter configuration into engine block filters and block attribute
    /// definitions.
    /// </summary>
    public interface IBlockPropertyUtils
    {
        DBXEngineWrapper.IBlockFilter[] GetBlockFilters(IBlockFilterCfgMgr blockFilterCfgMgr);

        bool TryGetBlockPropertyDef(IFileProperty srcPropDef, IBlockFilterCfgMgr blockFilterCfg, string providerId, out IFileProperty blockPropDef);
    }
}
