using System;
using System.Collections.Generic;
using JALVIREX.Core.OperationProperties;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// One provider's definition of a property, or the error it met.
    /// </summary>
    public class FilePropertyDefinitionServiceResult : IProviderResultProperties
    {
        public FilePropertyDefinitionServiceResult(Guid providerId, string providerName, FileProperty filePropertyDefinition, Exception ex, IList<ProviderPropertyResult> resultProperties)
        {
            Id = providerId;
            Name = providerName;
            FilePropertyDefinition = filePropertyDefinition;
            Exception = ex;
            ResultProperties = resultProperties ?? new List<ProviderPropertyResult>();
        }

        public Guid Id { get; }
        public string Name { get; }
        public FileProperty FilePropertyDefinition { get; }
        public Exception Exception { get; }
        public IList<ProviderPropertyResult> ResultProperties { get; }
        public TimeSpan? ElapsedTime { get; internal set; }
    }
}
