using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// The references one provider found in a file, or the error it met.
    /// </summary>
    [Serializable]
    public class GetReferencesServiceResult : IProviderResultProperties
    {
        private GetReferencesServiceResult(Guid providerId, string providerName, IList<ProviderPropertyResult> resultProperties)
        {
            Id = providerId;
            Name = providerName;
            FileReferences = new List<FileReference>();
            ResultProperties = resultProperties ?? new List<ProviderPropertyResult>();
        }

        public GetReferencesServiceResult(Guid providerId, string providerName, IEnumerable<FileReference> references, bool isCacheable, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            FileReferences = references ?? new List<FileReference>();
            IsCacheable = isCacheable;
        }

        public GetReferencesServiceResult(Guid providerId, string providerName, Exception ex, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            Exception = ex;
        }

        public Guid Id { get; }

        public string Name { get; }

        public IEnumerable<FileReference> FileReferences { get; }

        public bool IsCacheable { get; }

        public Exception Exception { get; }

        public TimeSpan? ElapsedTime { get; internal set; }

        public IList<ProviderPropertyResult> ResultProperties { get; }

        public void AddGlobalReturnPropertiesToDictionary(IDictionary<string, string> propertiesDictionary)
        {
            CurrencyUtil.AddGlobalReturnPropertiesToDictionary(ResultProperties, propertiesDictionary);
        }

        /// <summary>
        /// Converts a provider's answer: the references (made absolute against the source file),
        /// less those whose extension the provider's configuration filters out.
        /// </summary>
        internal static GetReferencesServiceResult ProcessResultAndConvertToCore(SourceFile sourceFile, Guid providerId, string providerName,
            IEnumerable<string> filteredExtensions, IGetReferencesResult contractResult)
        {
            var returnProps = ProviderPropertyResult.Convert(contractResult.ResultProperties);
            if (contractResult.Exception != null)
            {
                return new GetReferencesServiceResult(providerId, providerName, contractResult.Exception, returnProps);
            }

            var filtered = new HashSet<string>(filteredExtensions ?? Enumerable.Empty<string>(), StringComparer.InvariantCultureIgnoreCase);
            var references = (contractResult.References ?? Enumerable.Empty<IFileReference>())
                .Select(r => FileReference.Convert(sourceFile, r, providerId))
                .Where(r => !filtered.Contains(System.IO.Path.GetExtension(r.FullPath ?? r.Path ?? string.Empty)))
                .ToList();
            return new GetReferencesServiceResult(providerId, providerName, references, contractResult.IsCacheable, returnProps);
        }
    }
}
