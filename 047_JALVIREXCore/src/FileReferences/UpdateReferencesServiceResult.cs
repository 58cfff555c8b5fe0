using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Common;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// The references one provider updated in a file, or the error it met.
    /// </summary>
    public class UpdateReferencesServiceResult : IProviderResultProperties
    {
        private UpdateReferencesServiceResult(Guid providerId, string providerName, IList<ProviderPropertyResult> resultProperties)
        {
            Id = providerId;
            Name = providerName;
            ResultProperties = resultProperties ?? new List<ProviderPropertyResult>();
            UpdatedFileReferences = new List<UpdatedFileReference>();
        }

        public UpdateReferencesServiceResult(Guid providerId, string providerName, IEnumerable<UpdatedFileReference> updatedReferences, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            UpdatedFileReferences = updatedReferences ?? new List<UpdatedFileReference>();
            UpdatedFileReferenceFailureOccurred = UpdatedFileReferences.Any(r => r.Status == OperationStatus.Failed);
        }

        public UpdateReferencesServiceResult(Guid providerId, string providerName, Exception ex, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            Exception = ex;
        }

        public Guid Id { get; }

        public string Name { get; }

        public Exception Exception { get; }

        public IEnumerable<UpdatedFileReference> UpdatedFileReferences { get; }

        public bool UpdatedFileReferenceFailureOccurred { get; }

        public IList<ProviderPropertyResult> ResultProperties { get; }

        public TimeSpan? ElapsedTime { get; set; }

        public void AddGlobalReturnPropertiesToDictionary(IDictionary<string, string> propertiesDictionary)
        {
            CurrencyUtil.AddGlobalReturnPropertiesToDictionary(ResultProperties, propertiesDictionary);
        }

        internal static UpdateReferencesServiceResult Convert(SourceFile sourceFile, Guid providerId, string providerName, IUpdateReferencesResult contractResult)
        {
            var returnProps = ProviderPropertyResult.Convert(contractResult.ResultProperties);
            if (contractResult.Exception != null)
            {
                return new UpdateReferencesServiceResult(providerId, providerName, contractResult.Exception, returnProps);
            }

            var updated = (contractResult.UpdatedReferences ?? Enumerable.Empty<IUpdatedFileReference>())
                .Select(u => new UpdatedFileReference(FileReference.Convert(sourceFile, u.Reference, providerId), ToOperationStatus(u.Status), u.Description, u.Exception))
                .ToList();
            return new UpdateReferencesServiceResult(providerId, providerName, updated, returnProps);
        }

        private static OperationStatus ToOperationStatus(FileState state) => (OperationStatus)(int)state;
    }
}
