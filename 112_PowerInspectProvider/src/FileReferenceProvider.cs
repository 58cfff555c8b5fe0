/*
 * Reads and rewrites the references stored in a file by calling a native library through P/Invoke.
 * GetReferences creates a reader handle, asks it to read the file and, on a zero return, copies
 * each reference's id and path into a FileReference before destroying the handle. UpdateReferences
 * creates an updater handle on the file, adds every requested reference while recording a
 * per-reference outcome, then commits them with one pif_update call and destroys the handle. Both
 * methods turn any exception into a failed result object instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;

namespace PowerInspectProvider
{
  public class FileReferenceProvider : FileReferenceServiceBase
  {
    /// <summary>
    /// Every import below loads from this relative path; the library is loaded on the first call,
    /// so a missing file throws at that call, and the callers' catch blocks return it inside a
    /// failed result.
    /// </summary>
    private const string DllFilePath = ".\\\\libpowerinspectfop.dll";

    /// <summary>
    /// Returns an opaque handle that the other reader functions take and that pif_destroy_reader
    /// releases.
    /// </summary>
    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr pif_create_reader();

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    private static extern void pif_destroy_reader(IntPtr reader);

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    private static extern int pif_read(IntPtr reader, [MarshalAs(UnmanagedType.LPWStr)] string pwi_file);

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    private static extern ulong pif_num_references(IntPtr reader);

    /// <summary>
    /// Fills id and path with BSTR pointers that the caller frees with Marshal.FreeBSTR once the
    /// strings are copied.
    /// </summary>
    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    private static extern void pif_get_reference_data(IntPtr reader, ulong i, ref IntPtr id, ref IntPtr path);

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern IntPtr pif_create_updater([MarshalAs(UnmanagedType.LPWStr)] string pwi_file);

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    private static extern void pif_destroy_updater(IntPtr updater);

    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
    private static extern int pif_update(IntPtr updater);

    /// <summary>
    /// The default bool marshalling reads a 4-byte Win32 BOOL as the return value.
    /// </summary>
    [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    private static extern bool pif_add_reference_data(IntPtr updater, [MarshalAs(UnmanagedType.LPWStr)] string id, [MarshalAs(UnmanagedType.LPWStr)] string path);

    /// <summary>
    /// True tells the framework that UpdateReferences may be called for this provider.
    /// </summary>
    public override bool SupportsReferenceUpdates
    {
      get
      {
        return true;
      }
    }

    public override GetReferencesResult GetReferences(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
    {
      try
      {
        var refs = new List<FileReference>();

        var props = new List<ProviderPropertyResult>();

        var reader = pif_create_reader();

        // Only a zero return counts as a successful read; any other value leaves the list empty,
        // yet the result still reports success.
        if (pif_read(reader, file.FileName) == 0)
        {
          ulong num_refs = pif_num_references(reader);
          for (ulong i = 0; i < num_refs; i++)
          {
            var ref_id = IntPtr.Zero;

            var ref_path = IntPtr.Zero;

            pif_get_reference_data(reader, i, ref ref_id, ref ref_path);

            // The strings are copied into managed memory first, because the BSTRs are freed in the
            // next steps.
            var id = Marshal.PtrToStringBSTR(ref_id);

            var path = Marshal.PtrToStringBSTR(ref_path);

            Marshal.FreeBSTR(ref_id);

            Marshal.FreeBSTR(ref_path);

            // The same path is passed as both path arguments, and each reference is marked as
            // updatable.
            var new_ref = new FileReference(id, path, path, UpdateSupport.True, null);

            refs.Add(new_ref);
          }
        }

        pif_destroy_reader(reader);

        // No properties are ever collected, so the property array is always empty.
        return new GetReferencesResult(refs.ToArray(), props.ToArray(), null, true);
      }
      catch (Exception ex)
      {
        return new GetReferencesResult(Array.Empty<FileReference>(), Array.Empty<ProviderPropertyResult>(), ex, false);
      }
    }

    public override UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, ProviderPropertyManagerInstance propertyManagerInstance)
    {
      try
      {
        // A missing file is rejected before any native handle is created, and the exception is
        // returned in the result.
        if (!File.Exists(file.FileName))
        {
          throw new FileNotFoundException();
        }

        var results = new List<UpdatedFileReference>();

        var props = new List<ProviderPropertyResult>();

        var updater = pif_create_updater(file.FileName);

        foreach (var _ref in references)
        {
          string id = _ref.RefId;

          string path = _ref.Path;
          
          var new_ref = new FileReference(id, path, path, UpdateSupport.True, null);

          // A false return marks only this reference as Failed; the remaining references are still
          // added.
          if (pif_add_reference_data(updater, id, path))
          {
            var res = new UpdatedFileReference(new_ref, FileState.Updated, "reference updated", null);
            results.Add(res);
          }
          else
          {
            var res = new UpdatedFileReference(new_ref, FileState.Failed, "update failed", null);
            results.Add(res);
          }
        }

        // The changes are committed only after all references have been added, and the handle is
        // destroyed before the error code is checked.
        var err_code = pif_update(updater);

        pif_destroy_updater(updater);

        // A non-zero code discards the per-reference results. For example, if two references were
        // added and pif_update returns 3, the message ends "error code 3." and the result holds no
        // entries.
        if (err_code != 0)
        {
          throw new InvalidOperationException("Updating the references failed with error code " + err_code + ".");
        }

        return new UpdateReferencesResult(results.ToArray(), props.ToArray(), null);
      }
      catch (Exception ex)
      {
        return new UpdateReferencesResult(Array.Empty<UpdatedFileReference>(), Array.Empty<ProviderPropertyResult>(), ex);
      }
    }
  }
}
