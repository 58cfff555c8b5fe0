/*
 * Gives the add-in framework the references of a results file. Names are taken from the file's
 * lines by FileReferenceExtractor and looked up in the file's own folder. Only names that resolve
 * to existing files are reported, and each is marked as not updatable. Failures are returned
 * inside result objects instead of being thrown, and updating references is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.SDK.Common;

using r = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;


namespace OMVProvider
{
    public class FileReferenceProvider : JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceBase
    {
        public override bool SupportsReferenceUpdates
        {
            get
            {
                // Matches UpdateReferences, which always returns a NotSupportedException.
                return false;
            }
        }


        public override r.GetReferencesResult GetReferences(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.SourceFile file,
                                                            ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                List<r.FileReference> result = new List<r.FileReference>();
                List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult> propertyResults = new List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult>();

                // Referenced files are resolved only in this folder. Subfolders are not searched.
                string results_dir = Path.GetDirectoryName(file.FileName);

                var ref_files = new FileReferenceExtractor();

                foreach (var data in ref_files.extract_references(file.FileName))
                {
                    // search for reference file
                    string filepath = Directory.GetFiles(results_dir, data.Value, SearchOption.TopDirectoryOnly).FirstOrDefault();
                    // The extracted name is used as a GetFiles search pattern, so wildcards in it
                    // are expanded and the first match is taken. With no match, FirstOrDefault
                    // gives null, File.Exists(null) is false, and the reference is skipped without
                    // error.
                    if(File.Exists(filepath))
                    {
                        // The marker word (for example CADFILENAME) is passed as the first
                        // argument, with the resolved full path.
                        r.FileReference reference = new r.FileReference(data.Key, filepath, string.Empty, JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.UpdateSupport.True, null);
                        // Marked as not updatable, in line with SupportsReferenceUpdates returning
                        // false.
                        reference.UpdateSupportType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.UpdateSupport.False;

                        result.Add(reference);
                    }
                }

                // There are no property results, the exception is null, and the flag is false.
                return new r.GetReferencesResult(result.ToArray(), propertyResults.ToArray(), null, false);
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable results file or an invalid search pattern,
                // returns no references at all, even ones already found, and passes the exception
                // back to the caller.
                return new r.GetReferencesResult(Array.Empty<r.FileReference>(), Array.Empty<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult>(), ex, false);
            }
        }


        public override r.UpdateReferencesResult UpdateReferences(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.SourceFile file,
                                                                  r.FileReferenceIn[] references,
                                                                  ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference> updatedList = new List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference>();
                List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult> propertyResults = new List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult>();

                // Thrown on every call and turned by the catch below into a result that carries
                // the exception.
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                return new r.UpdateReferencesResult(Array.Empty<r.UpdatedFileReference>(), Array.Empty<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult>(), ex);
            }
        }
    }
}
