/*
 * Reads a drawing's dependency list through NativeModule and turns it into DependentFile objects,
 * resolving relative paths against the drawing that refers to them and optionally following xrefs
 * that exist on disk. Updating looks up each dependent by ref id in the parent drawing, rewrites
 * the saved path where that is allowed, and saves the drawing once after the loop. The Inventor
 * and version methods are short reads or writes on the same drawing model.
 */
using DBXEngineWrapper;
using DBXEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable
namespace DBXEngineWrapper
{
  /// <summary>
  /// Implements IFileReferenceManager on the engine: lists a drawing's dependencies and repaths
  /// them.
  /// </summary>
  public sealed class FileReferenceManager : IFileReferenceManager
  {
    /// <summary>
    /// A dependency's index in this list becomes its numeric file type, from Xref at 0 to
    /// MaterialTexture at 5. A kind that is not listed gets -1 from Array.IndexOf.
    /// </summary>
    private static readonly string[] Kinds = { "Xref", "Image", "Font", "Plot", "Photometric", "MaterialTexture" };

    public IDependentFile[] GetAutoCADFileDependencies(string parentFullPathName, IDependencySettings settings, ref bool isPasswordProtected, ref IDependentFile parentFile, ref DwgFileType dwgType, bool recursive, bool useNewDwgUpdateApproachFeatureFlag, Dictionary<string, string> fileReferenceServiceConfig)
    {
      DwgDrawing drawing = NativeModule.ReadDrawing(parentFullPathName);
      // The password flag is always reset to false. The parent entry uses the given path as its
      // source, saved and absolute path, with file type 0 and an empty ref id.
      isPasswordProtected = false;
      dwgType = Enum.TryParse(drawing.FileType, true, out DwgFileType type) ? type : DwgFileType.Unrecognized;
      parentFile = new DependentFile(parentFullPathName, parentFullPathName, parentFullPathName, 0, string.Empty, true, false);
      var result = new List<IDependentFile>();
      this.AddDependencies(parentFullPathName, drawing, settings, recursive, result);
      return result.ToArray();
    }

    private void AddDependencies(string parentPath, DwgDrawing drawing, IDependencySettings settings, bool recursive, List<IDependentFile> result)
    {
      foreach (DwgDependency dependency in drawing.Dependencies.Where(d => Included(d.Kind, settings)))
      {
        // A rooted saved path, or any saved path when stored paths are requested, is kept as it
        // is. Otherwise, with parent D:\p\a.dwg and saved path ..\x\b.dwg, the folder D:\p is
        // combined with it and normalized to D:\x\b.dwg.
        string absolutePath = settings.UseStoredPaths || Path.IsPathRooted(dependency.SavedPath)
          ? dependency.SavedPath
          : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(parentPath), dependency.SavedPath));
        result.Add(new DependentFile(absolutePath, dependency.SavedPath, absolutePath, Array.IndexOf(Kinds, dependency.Kind), dependency.RefId, dependency.SupportRepath, dependency.IsOverlay));
        // Only xrefs found on disk are followed. Nested results join the same flat list and
        // resolve against the nested drawing's own path.
        if (recursive && dependency.Kind == "Xref" && File.Exists(absolutePath))
          this.AddDependencies(absolutePath, NativeModule.ReadDrawing(absolutePath), settings, true, result);
      }
    }

    private static bool Included(string kind, IDependencySettings settings)
    {
      // Only these four kinds consult the settings, and Xref, Image and any other kind are always
      // listed.
      switch (kind)
      {
        case "Font": return settings.IncludeFontFiles;
        case "Plot": return settings.IncludePlotFiles;
        case "Photometric": return settings.IncludePhotoMetricFiles;
        case "MaterialTexture": return settings.IncludeMaterialTextureFiles;
        default: return true;
      }
    }

    /// <summary>
    /// Writes each dependent's destination path into the drawing named by the parent's destination
    /// path (or its source path when none is set), and reports one result per dependent.
    /// </summary>
    public IErrorInfo[] UpdateAutoCADFileDependencies(ref IDependentFile parentFile, IDependentFile[] dependents, bool useNewDwgUpdateApproachFeatureFlag, Dictionary<string, string> fileReferenceServiceConfig)
    {
      string drawingPath = string.IsNullOrEmpty(parentFile.GetDestinationPath()) ? parentFile.GetSourcePath() : parentFile.GetDestinationPath();
      DwgDrawing drawing = NativeModule.ReadDrawing(drawingPath);
      var results = new List<IErrorInfo>();
      foreach (IDependentFile dependent in dependents)
      {
        // Ref ids must match exactly, and the first match is used.
        DwgDependency dependency = drawing.Dependencies.FirstOrDefault(d => d.RefId == dependent.GetRefId());
        string destination = dependent.GetDestinationPath();
        // The checks run in this order: a missing reference fails, then an empty destination or
        // one equal to the saved path ignoring case needs no update even if repathing is
        // unsupported, and only then is repath support tested.
        if (dependency == null)
          results.Add(new ErrorInfo(dependent.GetRefId(), FileState.Failed, "Reference not found in the drawing."));
        else if (string.IsNullOrEmpty(destination) || string.Equals(destination, dependency.SavedPath, StringComparison.OrdinalIgnoreCase))
          results.Add(new ErrorInfo(dependent.GetRefId(), FileState.NoUpdateNeeded, string.Empty));
        else if (!dependency.SupportRepath)
          results.Add(new ErrorInfo(dependent.GetRefId(), FileState.Failed, "The reference cannot be repathed."));
        else
        {
          dependency.SavedPath = destination;
          results.Add(new ErrorInfo(dependent.GetRefId(), FileState.Updated, string.Empty));
        }
      }
      drawing.Save(drawingPath);
      return results.ToArray();
    }

    /// <summary>
    /// The engine holds no embedded Inventor drawing to extract, so nothing is unpacked.
    /// </summary>
    public bool UnpackInventorDrawingFile(string dwgFileName, ref string idwFullFilename)
    {
      // The caller's variable is overwritten with an empty name.
      idwFullFilename = string.Empty;
      return false;
    }

    public bool SetInventorRedirectionsInfo(string dwgFileName, string redirectionsInfo)
    {
      DwgDrawing drawing = NativeModule.ReadDrawing(dwgFileName);
      // Removing before adding leaves exactly one redirections entry. The method returns true
      // unless reading or saving throws.
      drawing.Properties.RemoveAll(p => p.SetId == "Inventor" && p.Id == "Redirections");
      drawing.Properties.Add(new DwgProperty { SetId = "Inventor", Id = "Redirections", DataType = "String", Value = redirectionsInfo });
      drawing.Save(dwgFileName);
      return true;
    }

    public string GetSynergyInventorRefIdPattern() => NativeModule.SynergyInventorRefIdPattern;

    public string GetLastSavedAsFileVersion(string fileName) => NativeModule.ReadDrawing(fileName).Version;

    public string GetCurrentVersion() => NativeModule.CurrentVersion;

    /// <summary>
    /// Returns the same Version field as GetLastSavedAsFileVersion.
    /// </summary>
    public string GetCivil3DVersion(string fileName) => NativeModule.ReadDrawing(fileName).Version;
  }
}
