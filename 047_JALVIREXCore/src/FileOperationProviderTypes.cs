/*
 * Supplies the four contract interface types, for the file reference and file property services
 * and their configurations, as fixed typeof values.
 */
using System;
using JALVIREX.Core.Contracts;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core
{
    internal sealed class FileOperationProviderTypes : IFileOperationProviderTypes
    {
        public Type FileReferenceServiceType => typeof(IFileReferenceService);
        public Type FileReferenceServiceCfgType => typeof(IFileReferenceServiceConfiguration);
        public Type FilePropertyServiceType => typeof(IFilePropertyService);
        public Type FilePropertyServiceCfgType => typeof(IFilePropertyServiceConfiguration);
    }
}
