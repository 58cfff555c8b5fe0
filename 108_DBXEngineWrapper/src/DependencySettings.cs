/*
 * Carries six flags, fixed when the object is built, that FileReferenceManager reads when it lists
 * a drawing's dependencies and resolves their paths. The fields are set only in the constructor
 * and exposed read-only, and each getter marshals its bool as one byte.
 */
using DBXEngineWrapper;
using System.Runtime.InteropServices;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed class DependencySettings : IDependencySettings
  {
    /// <summary>
    /// The font, plot, photometric and material texture flags each gate one dependency kind, while
    /// xrefs and images are listed regardless.
    /// </summary>
    private bool includeFontFiles;
    private bool includePlotFiles;
    private bool includePhotoMetricFiles;
    private bool includeMaterialTextureFiles;
    private bool includeReferenceMetadata;
    /// <summary>
    /// When true, each dependency's saved path is used as it is, instead of being resolved against
    /// the parent drawing's folder.
    /// </summary>
    private bool useStoredPaths;

    public DependencySettings(
      [MarshalAs(UnmanagedType.U1)] bool incFonts,
      [MarshalAs(UnmanagedType.U1)] bool incPlots,
      [MarshalAs(UnmanagedType.U1)] bool incPhotoMetric,
      [MarshalAs(UnmanagedType.U1)] bool incMaterialTexture,
      [MarshalAs(UnmanagedType.U1)] bool useStoredPaths,
      [MarshalAs(UnmanagedType.U1)] bool includeReferenceMetadata)
    {
      this.includeFontFiles = incFonts;
      this.includePlotFiles = incPlots;
      this.includePhotoMetricFiles = incPhotoMetric;
      this.includeMaterialTextureFiles = incMaterialTexture;
      // The constructor takes useStoredPaths before includeReferenceMetadata. Assignments go by
      // name, so the field order here has no effect.
      this.includeReferenceMetadata = includeReferenceMetadata;
      this.useStoredPaths = useStoredPaths;
    }

    public bool IncludeFontFiles
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.includeFontFiles;
    }

    public bool IncludePlotFiles
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.includePlotFiles;
    }

    public bool IncludePhotoMetricFiles
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.includePhotoMetricFiles;
    }

    public bool IncludeMaterialTextureFiles
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.includeMaterialTextureFiles;
    }

    public bool IncludeReferenceMetadata
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.includeReferenceMetadata;
    }

    public bool UseStoredPaths
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.useStoredPaths;
    }
  }
}
