using DBXEngineWrapper;

#nullable disable
namespace DBXEngineWrapper
{
  /// <summary>
  /// Implements IFileReferenceManager; this class defines no members of its own.
  /// </summary>
  public sealed class FileReferenceManager : IFileReferenceManager
  {
  }
}
