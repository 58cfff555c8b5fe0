using System;
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    /// <summary>
    /// Provides a wrapper implementation of the IFileReferenceService interface, bridging between different service contract
    /// representations using MAF (Microsoft AddIn Framework) types and other supported contract types.
    /// </summary>
    /// <remarks>This wrapper enables interoperability between MAF-based file reference service contracts and
    /// other contract representations by converting method calls and results as needed. It is typically used in scenarios
    /// where both MAF and non-MAF service contracts are required, allowing for seamless integration without duplicating
    /// service logic.</remarks>
    internal sealed class FileReferenceServiceWrapper :
        IFileReferenceService,
        Contracts.IFileReferenceService
    {
        /// <summary>
        /// All calls forward to this service; the MAF overloads convert arguments and results, and
        /// the contract overloads pass them through unchanged.
        /// </summary>
        private readonly Contracts.IFileReferenceService _service;

        public FileReferenceServiceWrapper(Contracts.IFileReferenceService service)
        {
            _service = service ?? throw new ArgumentNullException(nameof(service));
        }

        #region IFileReferenceService implementation

        public bool SupportsUpdate => _service.SupportsUpdate;

        public GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties)
        {
            // The cast throws InvalidCastException if the MAF SourceFile does not also implement
            // the contract interface.
            return _service.GetReferences((Contracts.ISourceFile)file, properties).ConvertGetReferencesResultToMaf();
        }

        public Contracts.IGetReferencesResult GetReferences(Contracts.ISourceFile file, IDictionary<string, string> properties)
        {
            return _service.GetReferences(file, properties);
        }

        public void SetProperties(ProviderProperty[] properties, IList<string> values)
        {
            // Properties are converted before forwarding, and values are passed as given, so their
            // order must match the converted properties.
            var contractProperties = properties.ConvertProviderPropertyCollectionToContract();
            _service.SetProperties(contractProperties, values);
        }

        public void SetProperties(IEnumerable<Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            _service.SetProperties(properties, values);
        }

        public void UpdateProperties(ProviderProperty[] properties, IList<string> values)
        {
            var contractProperties = properties.ConvertProviderPropertyCollectionToContract();
            _service.UpdateProperties(contractProperties, values);
        }

        public void UpdateProperties(IEnumerable<Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            _service.UpdateProperties(properties, values);
        }

        public UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties)
        {
            // References are converted to contract form, and the service result is converted back
            // to the MAF type.
            var contractReferences = references.ConvertFileReferenceInCollectionToContract();
            return _service.UpdateReferences((Contracts.ISourceFile)file, contractReferences, properties).ConvertUpdateReferencesResultToMaf();
        }

        public Contracts.IUpdateReferencesResult UpdateReferences(Contracts.ISourceFile file, IEnumerable<Contracts.IFileReferenceIn> references, IDictionary<string, string> properties)
        {
            return _service.UpdateReferences(file, references, properties);
        }

        #endregion
    }
}
