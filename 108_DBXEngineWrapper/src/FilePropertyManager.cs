using Common.ManagedUtils;
using Common.Utils;
using DBXEngineWrapper;

#nullable disable
namespace DBXEngineWrapper
{
  /// <summary>
  /// Implements IFilePropertyManager; this class defines no members of its own.
  /// </summary>
  public sealed class FilePropertyManager : IFilePropertyManager
  {
  }
}
