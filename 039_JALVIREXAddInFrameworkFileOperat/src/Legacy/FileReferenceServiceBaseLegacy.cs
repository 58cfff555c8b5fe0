using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log;
using JALVIREX.Common.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// Service base for legacy implementation of file reference transient obj services
    /// </summary>
    internal sealed class FileReferenceServiceBaseLegacy : FileServiceBase, IFileReferenceServiceBaseInternal, IFileServiceBaseInternal
    {
        private FileReferenceServiceBase _fileReferenceServiceBase;

        private IPathUtilities _pathUtilities;

        /// <summary>
        /// Indicates if the implementing service supports update
        /// </summary>
        public bool SupportsUpdate
        {
            get
            {
                return _fileReferenceServiceBase.SupportsReferenceUpdates;
            }
        }

        /// <summary>
        /// Constructor that accepts a new FileReferenceServiceBase object
        /// </summary>
        /// <param name="fileReferenceServiceBase">The wrapped file reference service</param>
        /// <param name="pathUtilities">Utilities used to validate reference paths</param>
        public FileReferenceServiceBaseLegacy(FileReferenceServiceBase fileReferenceServiceBase, IPathUtilities pathUtilities)
        {
            _fileReferenceServiceBase = fileReferenceServiceBase;
            _pathUtilities = pathUtilities;

        }

        /// <summary>
        /// Gets the references for the given file
        /// </summary>
        /// <param name="file">The source file</param>
        /// <param name="properties">The properties for the transient service</param>
        /// <returns>The references for the given file</returns>
        public GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties)
        {
            try
            {
                var providerPropsMgr = GetPropertyManagerInstance(properties);

                // When the caller sets this property, the whole provider process ends with exit
                // code 1 and no result is returned.
                if (providerPropsMgr.GetProperty("Operation.ExitProviderProcess").GetValueAsBool())
                {
                    Environment.Exit(1);
                }

                return _fileReferenceServiceBase.GetReferences(file, providerPropsMgr);
            }
            catch (Exception ex)
            {
                // Log error and pass it up to the provider service
                Logging.LogError(ex.ToString());
                // Rethrow keeps the original stack trace after logging.
                throw;
            }
        }


        /// <summary>
        /// Updates the references
        /// </summary>
        /// <param name="file">The source file that was passed in for GetReferences</param>
        /// <param name="references">The references to update</param>
        /// <param name="properties">The properties for the updated on behalf of service</param>
        /// <returns>The updated references</returns>
        public UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties)
        {
            try
            {
                var providerPropsMgr = GetPropertyManagerInstance(properties);

                if (providerPropsMgr.GetProperty("Operation.ExitProviderProcess").GetValueAsBool())
                {
                    Environment.Exit(1);
                }

                // Bad paths are set aside here instead of being passed on, so the wrapped service
                // only ever sees paths that passed validation.
                var invalidReferences = new List<UpdatedFileReference>();
                var validReferences = new List<FileReferenceIn>();

                foreach (FileReferenceIn refIn in references)
                {
                    Exception exception;
                    if (!_pathUtilities.IsValidFilePath(refIn.Path, out exception))
                    {
                        // the reference path is bad, mark as error
                        invalidReferences.Add(new UpdatedFileReference(new FileReference(refIn.RefId, refIn.Path, refIn.Path, UpdateSupport.True, new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)),
                            FileState.NotProcessed, exception.Message, exception));
                    }
                    else
                    {
                        // On a duplicate RefId the earlier entry is dropped and logged, so the
                        // last occurrence wins; e.g. refs A(id 5), B(id 5) send only B.
                        int existingIndex = validReferences.FindIndex(x => x.RefId == refIn.RefId);
                        if (existingIndex != -1)
                        {
                            FileReferenceIn existingRefIn = validReferences.ElementAt(existingIndex);
                            Logging.LogWarning(string.Format("Duplicate Ref ID {0} found with Path {1}", existingRefIn.RefId, existingRefIn.Path));
                            // Removing before the Add below keeps at most one entry per RefId in
                            // validReferences.
                            validReferences.RemoveAt(existingIndex);
                        }

                        validReferences.Add(refIn);
                    }
                }

                // This call is made even when every reference was invalid, in which case it
                // receives an empty array.
                var results = _fileReferenceServiceBase.UpdateReferences(file, validReferences.ToArray(), providerPropsMgr);

                // combine our invalid paths with the ones that got sent through
                if (invalidReferences.Any())
                {
                    // The wrapped service may return null UpdatedReferences; an empty list is used
                    // so the invalid entries can still be reported.
                    var referencesToReturn = results.UpdatedReferences == null ? new List<UpdatedFileReference>() : new List<UpdatedFileReference>(results.UpdatedReferences);
                    referencesToReturn.AddRange(invalidReferences);
                    // Result properties and the exception from the wrapped call are carried over
                    // unchanged; only the reference list is extended.
                    return new UpdateReferencesResult(referencesToReturn.ToArray(), results.ResultProperties, results.Exception);
                }

                return results;
            }
            catch (Exception ex)
            {
                // Log error and pass it up to the provider service
                Logging.LogError(ex.ToString());
                throw;
            }
        }
    }
}
