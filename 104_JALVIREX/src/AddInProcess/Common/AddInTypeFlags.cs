using System;

using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInProcess.Common
{
  /// <summary>
  /// Combinable; All must be updated when a new interface flag is added.
  /// </summary>
  [Flags]
  public enum AddInTypeFlags
  {
    None = 0,

    /// <summary>
    /// Add-in implements <see cref="IFileOperationProvider"/>.
    /// </summary>
    IFileOperationProvider = 1 << 0,

    /// <summary>
    /// Add-in implements <see cref="IFileOperationProviderConfiguration"/>.
    /// </summary>
    IFileOperationProviderConfiguration = 1 << 1,

    All = IFileOperationProvider | IFileOperationProviderConfiguration,

    JALVIREXAddinProvider = IFileOperationProvider,
    DWG = IFileOperationProvider
  }
}
