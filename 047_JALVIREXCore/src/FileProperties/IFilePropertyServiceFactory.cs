using JALVIREX.Core.Internal;
using JALVIREX.Core.Logging;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// Exposed as ICoreDependenciesInternal.FilePropertyServiceFactory, and each call passes in a
    /// CoreOperationManager.
    /// </summary>
    internal interface IFilePropertyServiceFactory
    {
        /// <summary>
        /// Creates instance of FilePropertyService
        /// </summary>
        /// <param name="coreOpsMngr"></param>
        /// <returns></returns>
        IFilePropertyService CreateFilePropertyService(CoreOperationManager coreOpsMngr);
    }
}
