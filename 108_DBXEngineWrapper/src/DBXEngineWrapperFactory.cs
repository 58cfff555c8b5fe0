/*
 * Builds the wrapper's value objects behind the factory interface, so callers get IBlockFilter and
 * IDependencySettings without naming the concrete classes. Each call creates a new instance and
 * passes its arguments through in the same order, with bools marshalled as one-byte values.
 */
using DBXEngineWrapper;
using System.Runtime.InteropServices;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed class DBXEngineWrapperFactory : IDBXEngineWrapperFactory
  {
    public IBlockFilter CreateBlockFilter(

    #nullable enable
    string name, string guid, [MarshalAs(UnmanagedType.U1)] bool extractPrompt) => new BlockFilter(name, guid, extractPrompt);

    public IDependencySettings CreateDependencySettings(
      [MarshalAs(UnmanagedType.U1)] bool incFonts,
      [MarshalAs(UnmanagedType.U1)] bool incPlots,
      [MarshalAs(UnmanagedType.U1)] bool incPhotoMetric,
      [MarshalAs(UnmanagedType.U1)] bool incMaterialTexture,
      [MarshalAs(UnmanagedType.U1)] bool useStoredPaths,
      [MarshalAs(UnmanagedType.U1)] bool includeReferenceMetadata)
    {
      return new DependencySettings(incFonts, incPlots, incPhotoMetric, incMaterialTexture, useStoredPaths, includeReferenceMetadata);
    }
  }
}
