using System;

namespace JALVIREX.Core.Contracts
{
    /// <summary>The contract types the host asks an add-in process for.</summary>
    public interface IFileOperationProviderTypes
    {
        Type FileReferenceServiceType { get; }
        Type FileReferenceServiceCfgType { get; }
        Type FilePropertyServiceType { get; }
        Type FilePropertyServiceCfgType { get; }
    }
}
