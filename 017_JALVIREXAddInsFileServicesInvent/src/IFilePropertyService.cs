/*
 * Declares the contract for reading and updating a source file's properties. Both calls take the
 * file, an IFilePropertyCfgMgr and a provider id.
 */
using System.Collections.Generic;
using JALVIREX.Providers.Contracts;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public interface IFilePropertyService
    {
        IGetFilePropertiesResult GetFileProperties(
            ISourceFile file,
            IFilePropertyCfgMgr propertyCfg,
            string providerId);

        /// <summary>
        /// Takes the new values as a sequence, plus the same inputs as the read call.
        /// </summary>
        IUpdateFilePropertiesResult UpdateFileProperties(
            ISourceFile file,
            IEnumerable<IFileProperty> fileProperties,
            IFilePropertyCfgMgr propertyCfg,
            string providerId);
    }
}
