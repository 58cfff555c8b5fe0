/*
 * Fronts a file reference provider. Each call first turns the raw property dictionary into a
 * property manager through the shared file service helper and lets that manager make its exit
 * check, then passes the work to the provider. Reference updates are filtered here first: entries
 * whose path fails validation become failed results without reaching the provider, and repeated
 * reference IDs are collapsed so only the last one is sent. Errors from either call are logged as
 * full text and rethrown unchanged, and property updates are followed by a change notification.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Providers.ExtensionMethods;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Implements fundamental methods to be provided by all FileReferenceServices
    /// </summary>
    public sealed class FileReferenceService : IFileReferenceService
    {
        private readonly IFileServiceCommon _fileServiceCommon;
        private readonly IFileReferenceProvider _referenceProvider;
        private readonly IFileOperationProviderTypesFactory _typeFactory;
        private readonly JALVIREX.Common.Contracts.IPathUtilities _pathUtilities;
        private readonly ILogging _logger;
        private readonly IFileReferenceServiceEventsInvoker _fileReferenceServiceEventsInvoker;

        public FileReferenceService(IFileServiceCommon fileServiceCommon, 
            IFileReferenceProvider referenceProvider, 
            IFileOperationProviderTypesFactory typeFactory, 
            JALVIREX.Common.Contracts.IPathUtilities pathUtilities,
            ILogging logger,
            IFileReferenceServiceEventsInvoker fileReferenceServiceEventsInvoker)
        {
            _fileServiceCommon = fileServiceCommon;
            _referenceProvider = referenceProvider;
            _typeFactory = typeFactory;
            _pathUtilities = pathUtilities;
            _logger = logger;
            _fileReferenceServiceEventsInvoker = fileReferenceServiceEventsInvoker;
        }

        /// <summary>
        /// Reports whatever the provider says; this class adds no update logic of its own.
        /// </summary>
        public bool SupportsUpdate => _referenceProvider.SupportsReferenceUpdates;

        public IGetReferencesResult GetReferences(ISourceFile file, IDictionary<string, string> properties)
        {
            try
            {
                var propertiesManager = _fileServiceCommon.CreateProviderPropertyManager(properties);
                // Called before the provider so that the manager's exit check happens ahead of any
                // provider work.
                propertiesManager.ExitIfAppropriate();

                return _referenceProvider.GetReferences(file, propertiesManager);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.ToString());

                // A bare throw keeps the original stack trace for the caller after logging.
                throw;
            }
        }

        public void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            _fileServiceCommon.SetProperties(properties, values);
        }

        public void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            _fileServiceCommon.UpdateProperties(properties, values);

            // Subscribers are notified only after the shared update completes; SetProperties
            // raises no such notification.
            _fileReferenceServiceEventsInvoker.InvokePropertiesUpdated(properties);
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, 
            IEnumerable<IFileReferenceIn> references, 
            IDictionary<string, string> properties)
        {
            // Filled by path validation through ref and reused for every failed reference; it is
            // not cleared between iterations.
            string iSecMessage = null;

            try
            {
                //Assemble the provider property manager from the given input.
                var propertiesManager = _fileServiceCommon.CreateProviderPropertyManager(properties);
                propertiesManager.ExitIfAppropriate();

                //Iterate the given references and construct a list of good ones, and a list of bad ones.
                var packagedReferences = new List<IUpdatedFileReference>();
                var validReferencesToSend = new List<IFileReferenceIn>();

                foreach (var refIn in references)
                {
                    // Invalid paths are packaged as failed results carrying the validation message
                    // instead of an exception, and they skip the duplicate check entirely.
                    if (!_pathUtilities.IsValidFilePath(refIn.Path, ref iSecMessage))
                    {
                        // Instead of a full exception stack, this message should provide a sufficient explanation.
                        var fileRef = _typeFactory.CreateFileReferenceFromFileReferenceIn(refIn, UpdateSupport.True);
                        var refThatFailed = _typeFactory.CreateUpdatedFileReference(fileRef, FileState.Failed, iSecMessage, null); 
                        packagedReferences.Add(refThatFailed);

                        continue;
                    }

                    // Duplicate RefIds keep the last occurrence: the earlier entry is logged and
                    // removed, then the new one is appended. Example: inputs id1/p1, id2/p2,
                    // id1/p3 give a warning naming p1 and a list of id2/p2 then id1/p3.
                    var idx = validReferencesToSend.FindIndex(x => x.RefId == refIn.RefId);

                    if (idx != -1)
                    {
                        var dupRefPath = validReferencesToSend.ElementAt(idx);

                        _logger.LogWarning($"Duplicate Ref ID {dupRefPath.RefId} found with Path {dupRefPath.Path}");

                        validReferencesToSend.RemoveAt(idx);
                    }

                    validReferencesToSend.Add(refIn);
                }

                //Call through the next layers to try to update the references.
                var result = _referenceProvider.UpdateReferences(file, validReferencesToSend, propertiesManager);

                //If there were any references that were not valid:
                // create another result to return packaging up the object references together with the current results.
                if (!packagedReferences.Any())
                    return result;

                // Provider results come first and the failed ones follow, and the provider's
                // result properties and exception are kept in the rebuilt result. When nothing
                // failed validation, the provider's result is returned as is, above.
                var bothSetsOfReferencesTogether = result.UpdatedReferences.Concat(packagedReferences).ToList();
                var completeResult = _typeFactory.CreateUpdateReferencesResult(bothSetsOfReferencesTogether, result.ResultProperties, result.Exception);

                return completeResult;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.ToString());
                throw;
            }
        }
    }
}
