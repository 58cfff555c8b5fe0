using JALVIREX.Core.Caching;
using System;
using System.Collections.Generic;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// Processing results of FileReferenceProviders
    /// </summary>
    public class GetReferencesResults
    {
        /// <summary>
        /// Both collections may be null, for example when an exception or cancellation result is
        /// returned.
        /// </summary>
        private IDictionary<string, GetReferencesResult> m_GetFileReferencesMap;
        private IEnumerable<string> m_FailuresMap;

        /// <summary>
        /// Original File Name
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Exception from processing a FileReferenceProvider call
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Collection of successful process file references
        /// </summary>
        public IDictionary<string, GetReferencesResult> GetFileReferencesMap
        {
            get { return m_GetFileReferencesMap; }
            private set { m_GetFileReferencesMap = value; }
        }

        /// <summary>
        /// Collection of failed process file references. 
        /// Failures may occur if #n FileReferenceProviders 
        /// accepted the original file and #n-1 FileReferenceProviders 
        /// accepted an additional referenced file.
        /// </summary>
        public IEnumerable<string> FailuresMap
        {
            get { return m_FailuresMap; }
            private set { m_FailuresMap = value; }
        }

        /// <summary>
        /// Set by the helper after the work finishes; it holds zero until then.
        /// </summary>
        public TimeSpan ElapsedExecutionTime { get; internal set; }

        /// <summary>
        /// Create referencing results
        /// </summary>
        /// <param name="fileName"><see cref="string"/> file path</param>
        /// <param name="files"><see cref="IDictionary{TKey,TValue}"/> map of referenced files and processing results</param>
        /// <param name="failures"><see cref="IEnumerable{T}"/> collection of failed references</param>
        /// <param name="ex"><see cref="Exception"/> occurred during processing</param>
        public GetReferencesResults(string fileName, IDictionary<string, GetReferencesResult> files, IEnumerable<string> failures, Exception ex)
        {
            FileName = fileName;
            GetFileReferencesMap = files;
            FailuresMap = failures;
            Exception = ex;
        }
    }
}
