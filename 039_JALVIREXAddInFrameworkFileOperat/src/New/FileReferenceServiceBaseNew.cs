/*
 * Adapts an add-in's FileReferenceServiceBase to the shared FileReferenceService. Host calls
 * arrive with add-in-side types and are converted to contract types for the service; the service's
 * contract results are converted back before returning. The nested FileReferenceProviderWrapper is
 * the provider the service is given. It converts contract arguments back to add-in-side types and
 * calls the same base instance that the outer class reads for SupportsUpdate.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.SDK.Common;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.New
{

    internal sealed class FileReferenceServiceBaseNew : IFileReferenceServiceBaseInternal
    {
        #region Nested Types

        /// <summary>
        /// Private, so it is only built by the outer constructor, with a base that has already been
        /// checked for null.
        /// </summary>
        private sealed class FileReferenceProviderWrapper : IFileReferenceProvider
        {
            #region Fields

            private readonly FileReferenceServiceBase _fileReferenceServiceBase;

            #endregion

            #region Constructors & Destructors

            public FileReferenceProviderWrapper(FileReferenceServiceBase fileReferenceServiceBase)
            {
                _fileReferenceServiceBase = fileReferenceServiceBase ?? throw new System.ArgumentNullException(nameof(fileReferenceServiceBase));
            }

            #endregion

            #region Properties

            public bool SupportsReferenceUpdates => _fileReferenceServiceBase.SupportsReferenceUpdates;

            #endregion

            #region Methods

            public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
            {
                SourceFile maFile = file.ConvertSourceFileToMaf();
                ProviderPropertyManagerInstance maProviderPropertyManager = providerPropertyManager.ConvertProviderPropertyManagerToMaf();
                return _fileReferenceServiceBase.GetReferences(maFile, maProviderPropertyManager);
            }

            public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager)
            {
                SourceFile maFile = file.ConvertSourceFileToMaf();
                // A null reference collection reaches the base as null instead of being converted.
                FileReferenceIn[] maoReferences = references != null ? references.ConvertFileReferenceInCollectionToMaf() : null;
                ProviderPropertyManagerInstance maProviderPropertyManager = providerPropertyManager.ConvertProviderPropertyManagerToMaf();
                return _fileReferenceServiceBase.UpdateReferences(maFile, maoReferences, maProviderPropertyManager);
            }

            #endregion
        }
        #endregion

        #region Fields

        private readonly FileReferenceServiceBase _fileReferenceServiceBase;
        private readonly JALVIREX.AddIns.Contracts.IFileReferenceService _fileReferenceService;

        #endregion

        #region Constructors & Destructors

        public FileReferenceServiceBaseNew(FileReferenceServiceBase fileReferenceServiceBase)
        {
            // Checks for null before the wrapper is built; the wrapper repeats the check for its
            // own field.
            _fileReferenceServiceBase = fileReferenceServiceBase ?? throw new System.ArgumentNullException(nameof(fileReferenceServiceBase));
            var providerWrapper = new FileReferenceProviderWrapper(_fileReferenceServiceBase);
            // Apart from the wrapper and a new FileServiceCommon, the dependencies are read from
            // ServiceCollection when the instance is built.
            _fileReferenceService = new FileReferenceService(new FileServiceCommon(),
                providerWrapper,
                ServiceCollection.FileOperationProviderTypesFactory,
                ServiceCollection.PathUtilities,
                ServiceCollection.Logging,
                ServiceCollection.FileReferenceServiceEventsInvoker);

        }

        #endregion

        #region Properties
        /// <summary>
        /// Read directly from the base rather than through FileReferenceService, so it always
        /// matches the wrapper's SupportsReferenceUpdates.
        /// </summary>
        public bool SupportsUpdate => _fileReferenceServiceBase.SupportsReferenceUpdates;

        #endregion

        #region Methods
        public GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties)
        {
            var result = _fileReferenceService.GetReferences(file, properties);
            return result.ConvertGetReferencesResultToMaf();
        }

        public UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties)
        {
            // References are converted to contract form on the way in and the result is converted
            // back; the properties dictionary passes through unchanged.
            var result = _fileReferenceService.UpdateReferences(file, references.ConvertFileReferenceInCollectionToContract(), properties);
            return result.ConvertUpdateReferencesResultToMaf();
        }

        /// <summary>
        /// Only the ProviderProperty array is converted; values goes through as the same list, and
        /// UpdateProperties follows the same pattern.
        /// </summary>
        public void SetProperties(ProviderProperty[] properties, IList<string> values) => _fileReferenceService.SetProperties(properties.ConvertProviderPropertyCollectionToContract(), values);
        public void UpdateProperties(ProviderProperty[] properties, IList<string> values) => _fileReferenceService.UpdateProperties(properties.ConvertProviderPropertyCollectionToContract(), values);
        #endregion

    }
}
