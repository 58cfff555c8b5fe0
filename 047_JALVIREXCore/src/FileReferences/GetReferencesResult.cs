using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// The references of one file, gathered from every provider that took part.
    /// </summary>
    [Serializable]
    public class GetReferencesResult : IResultPropertiesDictionary
    {
        private Dictionary<string, ProviderPropertyResult> m_returnPropsDict = new Dictionary<string, ProviderPropertyResult>(StringComparer.InvariantCultureIgnoreCase);
        private bool m_returnPropsDictInit;
        private bool _isCached;
        private TimeSpan? _elapsedProviderServiceExecutionTime;

        public GetReferencesResult(string file, IEnumerable<GetReferencesServiceResult> referenceProviderResults, Exception ex)
        {
            FileName = file;
            Success = ex == null;
            Exception = ex;
            FileReferenceProviderResults = referenceProviderResults?.ToList() ?? new List<GetReferencesServiceResult>();
            ProviderFailureOccurred = FileReferenceProviderResults.Any(r => r.Exception != null);
            FileReferences = FileReferenceProviderResults.SelectMany(r => r.FileReferences).ToList();
        }

        public string FileName { get; private set; }

        public bool Success { get; private set; }

        public bool ProviderFailureOccurred { get; private set; }

        public bool IsCached => _isCached;

        /// <summary>
        /// True when every provider that answered marked its references as cacheable.
        /// </summary>
        public bool IsCacheable => Success && !ProviderFailureOccurred && FileReferenceProviderResults.All(r => r.IsCacheable);

        public Exception Exception { get; private set; }

        public IEnumerable<GetReferencesServiceResult> FileReferenceProviderResults { get; private set; }

        public IEnumerable<FileReference> FileReferences { get; private set; }

        public IDictionary<string, ProviderPropertyResult> ResultPropertiesDictionary
        {
            get
            {
                if (!m_returnPropsDictInit)
                {
                    m_returnPropsDictInit = true;
                    m_returnPropsDict = CurrencyUtil.GetResultPropertiesDictionary(FileReferenceProviderResults);
                }
                return m_returnPropsDict;
            }
        }

        public TimeSpan ElapsedExecutionTime { get; internal set; }

        public TimeSpan ElapsedProviderServiceExecutionTime
        {
            get
            {
                if (!_elapsedProviderServiceExecutionTime.HasValue)
                {
                    _elapsedProviderServiceExecutionTime = CurrencyUtil.CalculateElapsedProviderServiceExecutionTime(FileReferenceProviderResults);
                }
                return _elapsedProviderServiceExecutionTime.Value;
            }
        }

        internal void AddResultProperty(ProviderPropertyResult resultProp)
        {
            if (resultProp != null && !ResultPropertiesDictionary.ContainsKey(resultProp.Name))
            {
                ResultPropertiesDictionary.Add(resultProp.Name, resultProp);
            }
        }

        public static GetReferencesResult CreateExceptionResult(string file, Exception ex)
        {
            return new GetReferencesResult(file, null, ex);
        }

        public void MarkResultAsCached()
        {
            if (_isCached) return;
            _isCached = true;
            _elapsedProviderServiceExecutionTime = TimeSpan.FromSeconds(0);
            ElapsedExecutionTime = TimeSpan.FromSeconds(0);
        }
    }
}
