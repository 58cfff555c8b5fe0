using System;
using System.Collections.Generic;
using System.Linq;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// The GetFilePropertiesServiceResult represents all the products returned by a specific <see cref="ICoreFilePropertyProvider"/> after
    /// calling the GetFileProperties operation.
    /// </summary>
    [Serializable]
    public class GetFilePropertiesServiceResult : IProviderResultProperties
    {
        private GetFilePropertiesServiceResult(Guid providerId, string providerName, IList<ProviderPropertyResult> resultProperties)
        {
            Id = providerId;
            Name = providerName;
            // Seeded empty so every public constructor leaves FileProperties non-null.
            FileProperties = new List<FileProperty>();
            // A null list becomes empty, so callers such as AddGlobalReturnPropertiesToDictionary
            // always get a list.
            ResultProperties = resultProperties ?? new List<ProviderPropertyResult>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="providerId">Identifier of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="providerName">Name of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="props">Represents the properties retrieved by a specific <see cref="ICoreFilePropertyProvider"/> for a give file</param>
        /// <param name="resultProperties">Result properties</param>
        public GetFilePropertiesServiceResult(Guid providerId, string providerName, IEnumerable<FileProperty> props, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            FileProperties = props ?? new List<FileProperty>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="providerId">Identifier of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="providerName">Name of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="ex">Represents the exception encountered when invoking the specific <see cref="ICoreFilePropertyProvider"/>.</param>
        /// <param name="resultProperties">Result properties</param>
        public GetFilePropertiesServiceResult(Guid providerId, string providerName, Exception ex, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            // A failed provider always reports zero properties, whatever it returned.
            FileProperties = new List<FileProperty>();
            Exception = ex;
        }

        /// <summary>
        /// Identifier of the <see cref="ICoreFilePropertyProvider"/> that generated these results.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Name of the <see cref="ICoreFilePropertyProvider"/> that generated these results.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Represents the properties returned by this <see cref="ICoreFilePropertyProvider"/>.
        /// </summary>
        public IEnumerable<FileProperty> FileProperties { get; }

        /// <summary>
        /// Exception, if any was encountered when invoking the specific <see cref="ICoreFilePropertyProvider"/>.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// The elapsed time taken for execution
        /// </summary>
        public TimeSpan? ElapsedTime { get; internal set; }

        /// <summary>
        /// Get the global result properties returned by the add-in
        /// </summary>
        public IList<ProviderPropertyResult> ResultProperties { get; }

        /// <summary>
        /// Adds the global return properties to any custom dictionary being used for aggregation purposes
        /// </summary>
        /// <param name="propertiesDictionary"></param>
        public void AddGlobalReturnPropertiesToDictionary(IDictionary<string, string> propertiesDictionary)
        {
            CurrencyUtil.AddGlobalReturnPropertiesToDictionary(ResultProperties, propertiesDictionary);
        }


        internal static GetFilePropertiesServiceResult ProcessResultAndConvertToCore
        (Guid providerId, string providerName,
            IGetFilePropertiesResult contractGetPropRes
        )
        {
            GetFilePropertiesServiceResult pgfpResult = null;
            // Result properties are converted before the exception check, so they survive even
            // when the provider failed.
            var returnProps = ProviderPropertyResult.Convert(contractGetPropRes.ResultProperties);
            // A contract exception takes precedence. Any FileProperties the provider also returned
            // are discarded.
            if (contractGetPropRes.Exception != null)
            {
                pgfpResult = new GetFilePropertiesServiceResult(providerId, providerName, contractGetPropRes.Exception,returnProps);
            }
            else
            {
                var allProps = new List<FileProperty>();
                // A null property collection from the add-in becomes an empty list rather than an
                // error.
                if (contractGetPropRes.FileProperties != null)
                {
                    
                    allProps.AddRange(
                        contractGetPropRes.FileProperties.Select(prp => FileProperty.Convert(prp))
                    );
                }

                pgfpResult = new GetFilePropertiesServiceResult(providerId,providerName, allProps, returnProps);
            }
            return pgfpResult;
        }
    }
}
