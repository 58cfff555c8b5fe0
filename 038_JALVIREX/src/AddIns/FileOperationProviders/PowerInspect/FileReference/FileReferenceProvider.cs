/*
 * Reads and rewrites the file references stored in a file by calling a native library through
 * P/Invoke, and wraps each outcome in result objects built by the injected factory. Reading loads
 * the file into a native reader, asks for the reference count and fetches each id and path by
 * index before destroying the reader. Updating adds every incoming id and path to a native
 * updater, commits them with one update call and destroys the updater. Both public entry points
 * catch any exception and return it inside the result, together with an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.PowerInspect.FileReference
{
	public sealed class FileReferenceProvider
		: IFileReferenceProvider
	{
		/// <summary>
		/// All entry points load from DllFilePath with the cdecl convention; only the ones marked
		/// CharSet.Unicode pass their string arguments as UTF-16.
		/// </summary>
		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr pif_create_reader();

		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		private static extern void pif_destroy_reader(IntPtr reader);

		[DllImport(DllFilePath, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern int pif_read(IntPtr reader, string pwi_file);


		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		private static extern UInt64 pif_num_references(IntPtr reader);

		/// <summary>
		/// Fills id and path with native BSTR pointers for index i, which must be below
		/// pif_num_references; CreateFileReference frees both.
		/// </summary>
		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		private static extern void pif_get_reference_data(IntPtr reader, UInt64 i, ref IntPtr id, ref IntPtr path);


		[DllImport(DllFilePath, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr pif_create_updater(string pwi_file);

		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		private static extern void pif_destroy_updater(IntPtr updater);

		[DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
		private static extern int pif_update(IntPtr updater);

		[DllImport(DllFilePath, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern bool pif_add_reference_data(IntPtr updater, string id, string path);

		public FileReferenceProvider(IFileOperationProviderTypesFactory typesFactory)
		{
			m_fileOperationProviderTypesFactory = typesFactory;
		}

		private const string DllFilePath = ".\\\\libpowerinspectfop.dll";
		private readonly IFileOperationProviderTypesFactory m_fileOperationProviderTypesFactory;

		#region IFileReferenceProvider implementation

		public bool SupportsReferenceUpdates => true;

		public IGetReferencesResult GetReferences(
			ISourceFile file,
			IProviderPropertyManager providerPropertyManager)
		{
			IEnumerable<IFileReference> references = TryGetReferences(file, out Exception? exception);

			return m_fileOperationProviderTypesFactory.CreateGetReferencesResult(
				references,
				Array.Empty<IProviderPropertyResult>(),
				exception,
				isCacheable: false);
		}

		/// <summary>
		/// Any exception, including a failure to load the native library at the first call, becomes
		/// the out value plus an empty list, so GetReferences still returns a result object.
		/// </summary>
		private IEnumerable<IFileReference> TryGetReferences(
			ISourceFile file,
			out Exception? exception)
		{
			exception = null;
			try
			{
				return GetReferences(file);
			}
			catch (Exception ex)
			{
				exception = ex;
				return Array.Empty<IFileReference>();
			}
		}

		private IEnumerable<IFileReference> GetReferences(
			ISourceFile file)
		{
			IntPtr reader = pif_create_reader();
			try
			{
				// A nonzero status from pif_read yields an empty list with no exception, so a file
				// that cannot be read looks like one without references.
				if (pif_read(reader, file.FileName) != 0)
				{
					return Array.Empty<IFileReference>();
				}
				var references = new List<IFileReference>();
				
				// AddRange runs the lazy iterator to the end here, so every native call on the
				// reader happens before the finally block destroys it; returning the iterator
				// itself would read from a destroyed reader.
				references.AddRange(GetReferences(reader));

				return references;
			}
			finally
			{
				pif_destroy_reader(reader);
			}
		}

		private IEnumerable<IFileReference> GetReferences(IntPtr reader)
		{
            // Yields indices 0 to isz-1, for example 0, 1 and 2 for a count of 3; a count of 0
            // yields nothing.
            ulong i = 0;
            ulong isz = pif_num_references(reader);

			while (i < isz)
			{
				IFileReference reference = CreateFileReference(reader, i);

                yield return reference;

                i += 1;
			}
		}

		private IFileReference CreateFileReference(IntPtr reader, ulong i)
		{
			// those pointers are created and filled inside the native dll
			IntPtr id = System.IntPtr.Zero;
			IntPtr path = System.IntPtr.Zero;
			
			pif_get_reference_data(reader, i, ref id, ref path);

			// Both strings are copied into managed memory before the BSTRs are freed below, so the
			// freed pointers are not read again.
			string id_managed = Marshal.PtrToStringBSTR(id);
			string path_managed = Marshal.PtrToStringBSTR(path);

			// pointers are no longer needed by C# 
			Marshal.FreeBSTR(id);
			Marshal.FreeBSTR(path);

			return m_fileOperationProviderTypesFactory.CreateFileReference(
				id_managed,
				path_managed,
				path_managed,
				UpdateSupport.True,
				null);
		}

		public IUpdateReferencesResult UpdateReferences(
			ISourceFile file,
			IEnumerable<IFileReferenceIn> references,
			IProviderPropertyManager providerPropertyManager)
		{
			IEnumerable<IUpdatedFileReference> updates =
				TryUpdateReferences(file, references, out Exception? exception);

			return m_fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updates, Array.Empty<IProviderPropertyResult>(), exception);
		}

		private IEnumerable<IUpdatedFileReference> TryUpdateReferences(
			ISourceFile file,
			IEnumerable<IFileReferenceIn> references,
			out Exception? exception)
		{
			exception = null;
			try
			{
				return UpdateReferences(file, references);
			}
			catch (Exception ex)
			{
				exception = ex;
				return Array.Empty<IUpdatedFileReference>();
			}
		}

		private IEnumerable<IUpdatedFileReference> UpdateReferences(
			ISourceFile file,
			IEnumerable<IFileReferenceIn> references)
		{
			if (!File.Exists(file.FileName))
			{
				throw new FileNotFoundException(); // needed by the next step
			}

			IntPtr updater = pif_create_updater(file.FileName);
			
			// ToList forces every pif_add_reference_data call before pif_update commits; a lazy
			// Select would run only after the updater was destroyed. A null sequence counts as
			// empty.
			var updatedReferences =
				(references ?? Array.Empty<IFileReferenceIn>())
				.Select(r => CreateUpdatedFileReference(r, updater))
				.ToList();

			int update_failed = pif_update(updater);
			
			// The updater is destroyed before the status is checked, so the throw below leaves no
			// native updater open.
			pif_destroy_updater(updater);

			// TryUpdateReferences catches this throw and returns an empty list, so the
			// per-reference results built above are dropped.
			if (update_failed != 0)
			{
				// indicate that something went wrong for all references
				throw new NotImplementedException();
			}

			return updatedReferences;
		}

		private IUpdatedFileReference CreateUpdatedFileReference(
			IFileReferenceIn reference,
			IntPtr updater)
		{
			string id = reference.RefId;
			string path = reference.Path;

			IFileReference fileReference = m_fileOperationProviderTypesFactory.CreateFileReference(
				id,
				path,
				path,
				UpdateSupport.True,
				null);

			// Failed or Updated reflects only whether the native updater accepted this id and
			// path; the file itself is written later by pif_update.
			if (!pif_add_reference_data(updater, id, path))
			{
				return m_fileOperationProviderTypesFactory.CreateUpdatedFileReference(fileReference, FileState.Failed, "update failed", null);
			}

			return m_fileOperationProviderTypesFactory.CreateUpdatedFileReference(fileReference, FileState.Updated, "reference updated", null);
		}

		#endregion
	}
}
