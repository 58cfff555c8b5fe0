using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// The references updated in one file, gathered from every provider that took part.
    /// </summary>
    public class UpdateReferencesResult : IResultPropertiesDictionary
    {
        private Dictionary<string, ProviderPropertyResult> m_returnPropsDict = new Dictionary<string, ProviderPropertyResult>(StringComparer.InvariantCultureIgnoreCase);
        private bool m_returnPropsDictInit;
        private TimeSpan? _elapsedProviderServiceExecutionTime;

        public UpdateReferencesResult(string file, IEnumerable<UpdateReferencesServiceResult> updateProvidersResults, Exception ex)
        {
            FileName = file;
            Success = ex == null;
            Exception = ex;
            UpdateReferencesProvidersResults = updateProvidersResults?.ToList() ?? new List<UpdateReferencesServiceResult>();
            ProviderFailureOccurred = UpdateReferencesProvidersResults.Any(r => r.Exception != null);
        }

        public string FileName { get; private set; }

        public bool Success { get; private set; }

        public Exception Exception { get; private set; }

        public bool ProviderFailureOccurred { get; private set; }

        public IEnumerable<UpdateReferencesServiceResult> UpdateReferencesProvidersResults { get; private set; }

        public IEnumerable<UpdatedFileReference> UpdatedFileReferences => UpdateReferencesProvidersResults.SelectMany(r => r.UpdatedFileReferences);

        public IDictionary<string, ProviderPropertyResult> ResultPropertiesDictionary
        {
            get
            {
                if (!m_returnPropsDictInit)
                {
                    m_returnPropsDictInit = true;
                    m_returnPropsDict = CurrencyUtil.GetResultPropertiesDictionary(UpdateReferencesProvidersResults);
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
                    _elapsedProviderServiceExecutionTime = CurrencyUtil.CalculateElapsedProviderServiceExecutionTime(UpdateReferencesProvidersResults);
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
    }
}
