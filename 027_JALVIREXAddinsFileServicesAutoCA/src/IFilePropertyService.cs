using System.Collections.Generic;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    /// <summary>
    /// Reads and writes drawing properties.
    /// </summary>
    public interface IFilePropertyService : IDbxServiceBase
    {
        DwgFileType GetDwgFileType(string file);

        IGetFilePropertiesResult GetFileProperties(ISourceFile file, IFilePropertyCfgMgr propertyCfg, string providerId);

        IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IFilePropertyCfgMgr propertyCfg, string providerId);
    }
}
