using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// A property definition asked of every provider that takes the file.
    /// </summary>
    public class FilePropertyDefinitionResult
    {
        public FilePropertyDefinitionResult(IEnumerable<FilePropertyDefinitionServiceResult> providerResults, Exception ex)
        {
            FilePropertyDefinitionProviderResults = providerResults?.ToList() ?? new List<FilePropertyDefinitionServiceResult>();
            Exception = ex;
            Success = ex == null;
        }

        public bool Success { get; }

        public Exception Exception { get; }

        public IEnumerable<FilePropertyDefinitionServiceResult> FilePropertyDefinitionProviderResults { get; }

        /// <summary>
        /// The first definition a provider gave without error.
        /// </summary>
        public FileProperty FilePropertyDefinition =>
            FilePropertyDefinitionProviderResults.FirstOrDefault(r => r.Exception == null && r.FilePropertyDefinition != null)?.FilePropertyDefinition;
    }
}
