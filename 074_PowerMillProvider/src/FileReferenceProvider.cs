/*
 * Treats every top-level file in the folder holding the given file as one of its references, the
 * file itself included, but leaves out .pmlprj files and entries named lockfile or t.
 * GetReferences and UpdateReferences follow the same path: reset the id counters, list the folder
 * with get_files, then name each entry through get_ref_id. The counters are instance fields that
 * advance in listing order, so the ids depend on the order Directory.GetFiles returns.
 * UpdateReferences changes no file. Failures come back inside the result object rather than as
 * thrown exceptions.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.Linq;
using System.IO;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using FileOperationProviders = JALVIREX.AddInFramework.FileOperationProviders;

namespace PowerMillProvider
{
    public class FileReferenceProvider : FileReferenceServiceBase
    {
        /// <summary>
        /// Reports false, in line with UpdateReferences, which marks every entry NoUpdateNeeded.
        /// </summary>
        public override bool SupportsReferenceUpdates => false;

        /// <summary>
        /// Numbers .pmlent files only.
        /// </summary>
        private int pmlent_count = 0;
        /// <summary>
        /// One counter shared by every extension outside the name-based list, so a.xyz then b.abc
        /// become xyz1 and abc2, not xyz1 and abc1.
        /// </summary>
        private int pmlmz_count = 0;

        public override FileOperationProviders.ProviderViews.References.GetReferencesResult GetReferences(FileOperationProviders.ProviderViews.SourceFile file, JALVIREX.SDK.Common.ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                // Restarts numbering at 1 for each call; without it a second call on the same
                // instance would continue from where the previous one stopped.
                initialise_counts();
                List<FileOperationProviders.ProviderViews.References.FileReference> references =
                    new List<FileOperationProviders.ProviderViews.References.FileReference>();
                List<ProviderPropertyResult> properties =
                    new List<ProviderPropertyResult>();

                string name = Path.GetFileName(file.FileName);
                string dir_path = Path.GetDirectoryName(file.FileName);
                // A missing or unreadable folder gives an empty list here, not an exception,
                // because get_files catches its own errors, so the result carries no error.
                var files = get_files(dir_path, true);
                foreach (string path in files)
                {
                    string ext = Path.GetExtension(path);
                    var ref_id = get_ref_id(path);
                    var reference = new FileOperationProviders.ProviderViews.References.FileReference(ref_id, path, String.Empty, UpdateSupport.False, null);
       
                    references.Add(reference);
                }
                // The properties array is always empty, and no exception is attached on success.
                return new FileOperationProviders.ProviderViews.References.GetReferencesResult(references.ToArray<FileOperationProviders.ProviderViews.References.FileReference>(), properties.ToArray<ProviderPropertyResult>(), null, false);
            }
            catch (Exception ex)
            {
                // Any exception is handed back with empty arrays instead of being rethrown to the
                // caller.
                return new FileOperationProviders.ProviderViews.References.GetReferencesResult(Array.Empty<FileOperationProviders.ProviderViews.References.FileReference>(), Array.Empty<ProviderPropertyResult>(), ex, false);
            }
        }

        /// <summary>
        /// The incoming references array is not read; the result is rebuilt from the folder
        /// listing.
        /// </summary>
        public override FileOperationProviders.ProviderViews.References.UpdateReferencesResult UpdateReferences(FileOperationProviders.ProviderViews.SourceFile file, FileOperationProviders.ProviderViews.References.FileReferenceIn[] references, JALVIREX.SDK.Common.ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                //check if file exists
                if (!File.Exists(file.FileName)) throw new FileNotFoundException();

                // A missing source file has already thrown FileNotFoundException, which the catch
                // below turns into an error result.
                initialise_counts();
                List<FileOperationProviders.ProviderViews.References.UpdatedFileReference> updated_references =
                    new List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference>();
                List<ProviderPropertyResult> properties =
                    new List<ProviderPropertyResult>();

                string name = Path.GetFileName(file.FileName);
                string dir_path = Path.GetDirectoryName(file.FileName);
                var files = get_files(dir_path, true);
                foreach (string path in files)
                {
                    var ref_id = get_ref_id(path);
                    var reference = new FileOperationProviders.ProviderViews.References.FileReference(ref_id, path, String.Empty, UpdateSupport.False, null);
                    // Every entry gets the same state, since no file is rewritten.
                    var file_state = FileState.NoUpdateNeeded;
                    var updated_reference = new FileOperationProviders.ProviderViews.References.UpdatedFileReference(reference, file_state, "update reference", null);

                    updated_references.Add(updated_reference);
                }
                return new FileOperationProviders.ProviderViews.References.UpdateReferencesResult(updated_references.ToArray<FileOperationProviders.ProviderViews.References.UpdatedFileReference>(), properties.ToArray<ProviderPropertyResult>(), null);
            }
            catch (Exception ex)
            {
                return new FileOperationProviders.ProviderViews.References.UpdateReferencesResult(Array.Empty<FileOperationProviders.ProviderViews.References.UpdatedFileReference>(), Array.Empty<ProviderPropertyResult>(), ex);
            }
        }

        private List<string> get_files(string dir, bool ignore_pmlprj_file)
        {
            try
            {
                List<string> files = new List<string>();
                // Subfolders are not scanned.
                foreach (string path in Directory.GetFiles(dir, "*", System.IO.SearchOption.TopDirectoryOnly))
                {
                    bool skip = false;

                    var ext = Path.GetExtension(path);
                    var file_name = Path.GetFileName(path);

                    // Path.GetExtension keeps the dot and == compares case-sensitively, so a file
                    // ending .PMLPRJ is kept.
                    if (ignore_pmlprj_file && ext == ".pmlprj") skip = true;

                    // Skip checkin files 'lockfile' and 't' also
                    if( file_name == "lockfile" || file_name == "t") skip= true;

                    if (!skip) files.Add(path);
                }
                return files;
            }
            catch(Exception)
            {
                // Any failure, such as a null or missing directory, yields an empty list.
                return new List<string>();
            }
        }

        //------------------------------------------------
        //		Init the reference id counters
        //------------------------------------------------
        private void initialise_counts()
        {
            // Starting at 1 makes the first .pmlent file pmlent1.
            pmlent_count = 1;
            pmlmz_count = 1;
        }

        //------------------------------------------------
        //		Get a reference id for the given path.
        //
        //		pmldat, ini, ico, pmllst, pmlpar =>	use the file name without its extension
        //      pmlent =>	use pmlent<n> (where n incrememts by 1)
        //      other =>	use the <extension without '.'> + <n> (where n incrememts by 1)
        //
        //------------------------------------------------
        private string get_ref_id(string file_path)
        {
            string ref_id = "";
            string filename = Path.GetFileName(file_path);
            string name = Path.GetFileNameWithoutExtension(file_path);
            string ext = Path.GetExtension(file_path);

            // Case-sensitive match: tool.pmldat gives tool, and a.ini and a.ico both give the same
            // id a.
            if(Array.IndexOf(new string[] { ".pmldat",".ini",".ico",".pmllst",".pmlpar"},ext) != -1)
            {
                ref_id = name;
            } else if(ext == ".pmlent")
            {
                string prefix = "pmlent";
                string index = Convert.ToString(pmlent_count);
                pmlent_count++;
                ref_id = prefix + index;
            } else
            {
                // A file with no extension has an empty prefix, so README reached when the counter
                // is 3 gets the id 3.
                string prefix = ext.TrimStart(new Char[] { '.' });
                string index = Convert.ToString(pmlmz_count);
                pmlmz_count++;
                ref_id = prefix + index;
            }
            return ref_id;
        }
    }
}
