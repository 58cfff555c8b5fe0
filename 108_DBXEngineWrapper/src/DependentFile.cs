/*
 * Holds one dependency of a drawing as plain getters over its stored fields: source, saved,
 * absolute and destination paths, a numeric file type, a reference id, repath and overlay flags,
 * and a pointer to a native dependent-file object. Dispose releases that native object through
 * ReleaseNativeFile and suppresses finalization.
 */
using DBXEngineWrapper;
using DBXEngine;
using System;
using System.Runtime.InteropServices;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed partial class DependentFile : IDependentFile
  {
    private string m_sourcePath;
    private string m_savedPath;
    private string m_absolutePath;
    private string m_destinationPath;
    /// <summary>
    /// This is the index into FileReferenceManager's Kinds list, and 0 for a parent drawing.
    /// </summary>
    private int m_fileType;
    private string m_refId;
    private bool m_supportRepath;
    private bool m_isOverlay;
    private unsafe DwgDependentFile* m_dwgDependentFile;

    public string GetSourcePath() => this.m_sourcePath;

    public string GetSavedPath() => this.m_savedPath;

    public string GetAbsolutePath() => this.m_absolutePath;

    public string GetDestinationPath() => this.m_destinationPath;

    public int GetFileType() => this.m_fileType;

    public string GetRefId() => this.m_refId;

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetSupportRepath() => this.m_supportRepath;

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetIsOverlay() => this.m_isOverlay;

    public unsafe DwgDependentFile* GetDwgDependentFile() => this.m_dwgDependentFile;

    private void DestroyFile() => this.ReleaseNativeFile();

    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.ReleaseNativeFile();
    }

    public unsafe void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
      // KeepAlive keeps this object reachable until the native release has finished, so the
      // collector cannot reclaim it mid-call.
      GC.KeepAlive((object) this);
    }
  }
}
