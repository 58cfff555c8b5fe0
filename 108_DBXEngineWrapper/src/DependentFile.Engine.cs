using DBXEngine;

#nullable disable
namespace DBXEngineWrapper
{
  /// <summary>
  /// The members of DependentFile that work on the engine's native record: creation, repath target
  /// and release.
  /// </summary>
  public sealed partial class DependentFile
  {
    internal unsafe DependentFile(string sourcePath, string savedPath, string absolutePath, int fileType, string refId, bool supportRepath, bool isOverlay)
    {
      this.m_sourcePath = sourcePath;
      this.m_savedPath = savedPath;
      this.m_absolutePath = absolutePath;
      this.m_fileType = fileType;
      this.m_refId = refId;
      this.m_supportRepath = supportRepath;
      this.m_isOverlay = isOverlay;
      this.m_dwgDependentFile = NativeModule.CreateDependentFile();
    }

    ~DependentFile() => this.Dispose(false);

    public void SetDestinationPath(string destPath) => this.m_destinationPath = destPath;

    private unsafe void ReleaseNativeFile()
    {
      if (this.m_dwgDependentFile == null)
        return;
      NativeModule.ReleaseDependentFile(this.m_dwgDependentFile);
      this.m_dwgDependentFile = null;
    }
  }
}
