using JALVIREX.Core.Common;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Internal;
using JALVIREX.Core.Logging;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// Exposed as ICoreDependenciesInternal.FileReferenceServiceFactory, and it builds an
    /// IFileReferenceService from a given CoreOperationManager.
    /// </summary>
    internal interface IFileReferenceServiceFactory
    {
        /// <summary>
        /// Creates instance of FileReferenceService
        /// </summary>
        /// <param name="coreOpsMngr"></param>
        /// <returns></returns>
        IFileReferenceService CreateFileReferenceService(CoreOperationManager coreOpsMngr);
    }
}
