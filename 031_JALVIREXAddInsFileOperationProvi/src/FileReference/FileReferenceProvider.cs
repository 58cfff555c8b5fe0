/*
 * Reads and rewrites the references stored in a file by calling two native functions in
 * WireFileHandler.dll that exchange BSTR strings. GetReferences splits the native reply, a flat
 * comma list alternating id and path, into reference pairs. UpdateReferences sends the requested
 * ids and paths as two parallel comma lists. It then marks each pair in the reply as Updated and
 * any requested id missing from the reply as Failed. An exception from a native call or from
 * parsing is caught and returned inside an empty result.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace JALVIREX.AddIns.FileOperationProviders.Alias.FileReference
{
  using System;
  using System.Collections.Generic;
  using JALVIREX.AddIns.Contracts;
  using JALVIREX.Providers.Contracts;
  using JALVIREX.Providers.Contracts.SDK;

  public class FileReferenceProvider :
    IFileReferenceProvider
  {
    private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;

    public FileReferenceProvider(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory)
    {
      this._fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
    }


    #region FileReferenceOperations

    public bool SupportsReferenceUpdates => true;

    public IGetReferencesResult GetReferences(ISourceFile file,
      IProviderPropertyManager providerPropertyManager)
    {
      try
      {
        var fileReferences = new List<IFileReference>();
        var providerPropertyResults = new List<IProviderPropertyResult>();

        // For example, the reply "a,p1,b,p2" yields two references, (a, p1) and (b, p2), and the
        // exact text "No References" means the file has none.
        var refs = get_FileRefs(file.FileName);
        var refsList = refs.Split(',');

        // Tested after the split, which does no harm because refsList is not used on this path.
        if (refs == "No References")
        {
          return this._fileOperationProviderTypesFactory.CreateGetReferencesResult(Array.Empty<IFileReference>(), Array.Empty<IProviderPropertyResult>());
        }

        // With an odd field count, refsList[i + 1] goes out of range on the last pass, and the
        // catch below returns an empty result with that exception.
        for (var i = 0; i < refsList.Length; i += 2)
        {
          var uuid = refsList[i];
          var p = refsList[i + 1];

          // The same path fills both path arguments of the reference.
          fileReferences.Add(this._fileOperationProviderTypesFactory.CreateFileReference(uuid, p, p, UpdateSupport.True, null));

        }

        return this._fileOperationProviderTypesFactory.CreateGetReferencesResult(fileReferences.ToArray(), providerPropertyResults.ToArray());
      }
      catch (Exception e)
      {
        return this._fileOperationProviderTypesFactory.CreateGetReferencesResult(Array.Empty<IFileReference>(), Array.Empty<IProviderPropertyResult>(), e);
      }
    }

    public IUpdateReferencesResult UpdateReferences(
      ISourceFile file,
      IEnumerable<IFileReferenceIn> references,
      IProviderPropertyManager providerPropertyManager)
    {
      try
      {
        var updatedFileReferences = new List<IUpdatedFileReference>();
        var providerPropertyResults = new List<IProviderPropertyResult>();

        string f = file.FileName;
        string uuids = "";
        string paths = "";
        // Holds the requested ids not yet confirmed by the reply. A repeated RefId keeps its last
        // path but appears twice in the comma lists.
        var refDictionary = new Dictionary<string, string>();

        foreach (var item in references)
        {
          refDictionary[item.RefId] = item.Path;
          uuids = uuids + item.RefId + ",";
          paths = paths + item.Path + ",";
          // Every requested reference is added as Updated before the native call runs.
          updatedFileReferences.Add(this._fileOperationProviderTypesFactory.CreateUpdatedFileReference(
            this._fileOperationProviderTypesFactory.CreateFileReference(item.RefId, item.Path, item.Path, UpdateSupport.True, null),
            FileState.Updated,
            null,
            null));
        }

        // Drops the trailing comma, so "a,b," becomes "a,b". With no references, uuids is empty,
        // indexing Length - 1 throws, and the catch returns an empty result.
        if (uuids[uuids.Length - 1] == ',')
        {
          uuids = uuids.Substring(0, uuids.Length - 1);
        }

        if (paths[paths.Length - 1] == ',')
        {
          paths = paths.Substring(0, paths.Length - 1);
        }

        // The two lists are sent in the same order, so the native side can pair them by position.
        // The reply uses the same id,path format that GetReferences reads.
        var newRefs = update_FileRefs(f, uuids, paths);
        var newRefsList = newRefs.Split(',');

        // A reply with an odd number of fields can't be paired: it returns an empty result, and
        // nothing gets marked as failed.
        if (newRefsList.Length % 2 != 0)
        {
          return this._fileOperationProviderTypesFactory.CreateUpdateReferencesResult(Array.Empty<IUpdatedFileReference>(),
            Array.Empty<IProviderPropertyResult>());
        }

        // For example, requesting a and b and getting back only "a,pA" adds (a, pA) here and
        // leaves b in refDictionary to be reported as Failed.
        for (var i = 0; i < newRefsList.Length; i += 2)
        {
          var uuid = newRefsList[i];
          var p = newRefsList[i + 1];

          updatedFileReferences.Add(this._fileOperationProviderTypesFactory.CreateUpdatedFileReference(this._fileOperationProviderTypesFactory.CreateFileReference(uuid, p, p, UpdateSupport.True, null), FileState.Updated, "", null));

          if (refDictionary.ContainsKey(uuid)) refDictionary.Remove(uuid);
        }

        // These ids were requested but not echoed back, so each is reported with its requested
        // path and FileState.Failed.
        foreach (var p in refDictionary)
        {
            updatedFileReferences.Add(
            this._fileOperationProviderTypesFactory.CreateUpdatedFileReference(this._fileOperationProviderTypesFactory.CreateFileReference(p.Key, p.Value, p.Value, UpdateSupport.True, null), FileState.Failed,
            "", null));
        }


        return this._fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updatedFileReferences.ToArray(), providerPropertyResults.ToArray());

             
      }
      catch (Exception e)
      {
        // Entries built before the failure are discarded; only the exception is returned.
        return this._fileOperationProviderTypesFactory.CreateUpdateReferencesResult(Array.Empty<IUpdatedFileReference>(), Array.Empty<IProviderPropertyResult>(),
          e);
      }
    }

    /// <summary>
    /// Loaded by name through the normal native library search on the first call to either import.
    /// </summary>
    public const string DLL_FILE_NAME = "WireFileHandler.dll";


    /// <summary>
    /// Both imports use the cdecl convention. Strings go in and come back as BSTRs, which the
    /// marshaller converts to and from managed strings.
    /// </summary>
    [DllImport(DLL_FILE_NAME, EntryPoint = "get_FileRefs", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public static extern string get_FileRefs([MarshalAs(UnmanagedType.BStr)] string fileName);

    [DllImport(DLL_FILE_NAME, EntryPoint = "update_FileRefs", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public static extern string update_FileRefs(
      [MarshalAs(UnmanagedType.BStr)] string fileName,
      [MarshalAs(UnmanagedType.BStr)] string uuidsCSV,
      [MarshalAs(UnmanagedType.BStr)] string filePathCSV);

    #endregion
  }
}
