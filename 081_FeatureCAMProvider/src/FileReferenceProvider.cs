/*
 * Reports and checks a single toolpath reference for a source file: the sibling file with the same
 * directory and base name but the .fmp extension. GetReferences looks for that sibling and, if it
 * is found, returns it under the id TOOLPATH. UpdateReferences later receives the host's proposed
 * path for that id and marks it unchanged when it still points at the same sibling. Neither method
 * keeps state between calls, and each turns any exception into the error field of its result
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common;
using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;

namespace FeatureCAMProvider
{
  public class FileReferenceProvider : FileReferenceServiceBase
  {
    /// <summary>
    /// Tells the host that this provider accepts UpdateReferences calls.
    /// </summary>
    public override bool SupportsReferenceUpdates
    {
      get { return true; }
    }

    public override GetReferencesResult GetReferences(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
    {
      try
      {
        var refs = new List<FileReference>();
        var properties = new List<ProviderPropertyResult>();

        // Get the filename of the file without the directory
        string filename = Path.GetFileName(file.FileName);
        // The source file's own name is the search pattern, so the first match is normally the
        // file itself, and its extension is then swapped: C:\jobs\part.abc becomes
        // C:\jobs\part.fmp. With no match, FirstOrDefault yields null, ChangeExtension returns
        // null and File.Exists is false, so no reference is added.
        string referenceFile = Path.ChangeExtension(Directory.GetFiles(Path.GetDirectoryName(file.FileName), filename, SearchOption.TopDirectoryOnly).FirstOrDefault(), ".fmp");
        // Does a reference file exist?
        if (File.Exists(referenceFile))
        {
          // Create a file reference for this file
          var reference = new FileReference("TOOLPATH", referenceFile, string.Empty, UpdateSupport.True, null);
          refs.Add(reference);
        }

        return new GetReferencesResult(refs.ToArray(), properties.ToArray(), null, false);
      }
      catch (Exception error)
      {
        // Any failure, such as a missing directory, comes back as the result's error together with
        // empty arrays.
        return new GetReferencesResult(Array.Empty<FileReference>(), Array.Empty<ProviderPropertyResult>(), error, false);
      }
    }

    public override UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, ProviderPropertyManagerInstance propertyManagerInstance)
    {
      try
      {
        // Check if the file exists, otherwise, lets skip this.
        if (!File.Exists(file.FileName))
        {
          throw new FileNotFoundException();
        }

        var updatedReferences = new List<UpdatedFileReference>();
        var properties = new List<ProviderPropertyResult>();

        // Only a single reference is handled.
        if (references.Count() == 1)
        {
          // Zero or several references fall through to an empty result with no error. A single
          // reference is echoed back with the new path in both path arguments.
          string refId = references.ElementAt(0).RefId;
          string newPath = references.ElementAt(0).Path;
          {
            var reference = new FileReference(refId, newPath, newPath, UpdateSupport.True, null);
            FileState state = FileState.Updated;

            if (refId == "TOOLPATH")
            {
              // Read the directory parts of the input paths
              string referenceFiledirectory = Path.GetDirectoryName(newPath);
              string inputDirectory = Path.GetDirectoryName(file.FileName);

              // Read the extension parts of the input paths
              string referenceFileextension = Path.GetExtension(newPath);
              string inputExtension = Path.GetExtension(file.FileName);

              //Read file parts of inputted paths
              string referenceFilefileNameWithoutExt = Path.GetFileNameWithoutExtension(newPath);
              string inputFilenameWithoutExt = Path.GetFileNameWithoutExtension(file.FileName);

              // Compare parts to confirm its the mfg file
              if ((referenceFilefileNameWithoutExt == inputFilenameWithoutExt) &&
                  (referenceFiledirectory == inputDirectory) && (referenceFileextension == ".fmp") && File.Exists(newPath))
              {
                // All four checks must hold. For source C:\jobs\part.abc, an existing
                // C:\jobs\part.fmp is left alone. C:\other\part.fmp, or C:\jobs\part.FMP under the
                // plain case-sensitive comparison, stays Updated.
                state = FileState.NoUpdateNeeded;
              }
            }

            var updatedFileReference = new UpdatedFileReference(reference, state, "update reference", null);
            updatedReferences.Add(updatedFileReference);
          }
        }

        return new UpdateReferencesResult(updatedReferences.ToArray(), properties.ToArray(), null);
      }
      catch (Exception ex)
      {
        return new UpdateReferencesResult(Array.Empty<UpdatedFileReference>(), Array.Empty<ProviderPropertyResult>(), ex);
      }
    }
  }
}
