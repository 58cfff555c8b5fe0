using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Common;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// UpdatedFileProperty
    /// </summary>
    public class UpdatedFileProperty
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="fileProperty"></param>
        /// <param name="status"></param>
        /// <param name="description"></param>
        /// <param name="exception"></param>
        public UpdatedFileProperty(FileProperty fileProperty, OperationStatus status, string description, Exception exception)
        {
            FileProperty = fileProperty;
            Status = status;
            Description = description;
            Exception = exception;
        }
       
        /// <summary>
        /// Property Key, Value, and ValueType.
        /// The key is the unique GUID of the FileProperty Definition.
        /// </summary>
        public FileProperty FileProperty { get; internal set; }

        /// <summary>
        /// Represents the property status.
        /// </summary>
        public OperationStatus Status { get; internal set; }

        /// <summary>
        /// Represents additional information about the property.
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// Exception, if any was encountered when updating the property.
        /// </summary>
        public Exception Exception { get; internal set; }
    }

    /// <summary>
    /// UpdateFilePropertiesResult
    /// </summary>
    public class UpdateFilePropertiesResult : IResultPropertiesDictionary
    {
        /// <summary>
        /// Keys compare without regard to case, and this empty instance is replaced on first read
        /// of ResultPropertiesDictionary.
        /// </summary>
        private Dictionary<string, ProviderPropertyResult> m_returnPropsDict = new Dictionary<string, ProviderPropertyResult>(StringComparer.InvariantCultureIgnoreCase);
        private bool m_returnPropsDictInit;
        private TimeSpan? _elapsedProviderServiceExecutionTime;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="file"></param>
        /// <param name="updateProvidersResults">Represents the results <see cref="UpdateFilePropertiesServiceResult"/> of retrieving the properties by
        /// every registered providers <see cref="ICoreFilePropertyProvider"/>.</param>
        /// <param name="ex"></param>
        public UpdateFilePropertiesResult(string file, IEnumerable<UpdateFilePropertiesServiceResult> updateProvidersResults, Exception ex)
        {
            FileName = file;
            // Success reflects only the operation-level exception, not provider outcomes.
            Success = ex == null;
            Exception = ex;
            // A null list becomes empty, so the lazy getters below can enumerate it safely.
            UpdateFilePropertyProvidersResults = updateProvidersResults ?? new List<UpdateFilePropertiesServiceResult>();
            // The flag is set when a provider threw or a property update failed.
            ProviderFailureOccurred = false;
            foreach (var providerResult in UpdateFilePropertyProvidersResults)
            {
                if (providerResult != null && (providerResult.Exception != null || providerResult.UpdatedFilePropertyFailureOccurred))
                {
                    ProviderFailureOccurred = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Indicates the name of the file for which to update properties.
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// Indicates whether the filename returned valid results or not.
        /// </summary>
        public bool Success { get; private set; }
        /// <summary>
        /// Exception encountered by this service. Will be null if <see cref="Success"/> is true.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Indicates whether any of the property providers
        /// encountered a failure while attempting to update its assigned property.
        /// </summary>
        public bool ProviderFailureOccurred { get; private set; }
        /// <summary>
        /// Represents the property providers and their results.
        /// </summary>
        public IEnumerable<UpdateFilePropertiesServiceResult> UpdateFilePropertyProvidersResults { get; private set; }

        /// <summary>
        /// The generic global result properties
        /// </summary>
        public IDictionary<string, ProviderPropertyResult> ResultPropertiesDictionary
        {
            get
            {
                // The dictionary is built once on first access and then cached. Provider results
                // changed afterwards are not reflected.
                if (!m_returnPropsDictInit)
                {
                    m_returnPropsDictInit = true;
                    m_returnPropsDict = CurrencyUtil.GetResultPropertiesDictionary(UpdateFilePropertyProvidersResults);
                }

                return m_returnPropsDict;
            }
        }


        /// <summary>
        /// The total execution time of all Core file property providers that participated in this operation
        /// </summary>
        public TimeSpan ElapsedExecutionTime { get; internal set; }

        /// <summary>
        /// The total execution time of the add-ins that participated in this operation
        /// </summary>
        public TimeSpan ElapsedProviderServiceExecutionTime
        {
            get
            {
                // The total is computed on first read from the provider ElapsedTime values and
                // cached for later reads.
                if (!_elapsedProviderServiceExecutionTime.HasValue)
                {
                    _elapsedProviderServiceExecutionTime =
                        CurrencyUtil.CalculateElapsedProviderServiceExecutionTime(UpdateFilePropertyProvidersResults);
                }

                return _elapsedProviderServiceExecutionTime.Value;
            }
        }


        internal void AddResultProperty(ProviderPropertyResult resultProp)
        {
            // The duplicate check and Add both use the built dictionary, so an existing name
            // there is skipped.
            if (resultProp != null && !ResultPropertiesDictionary.ContainsKey(resultProp.Name))
            {
                ResultPropertiesDictionary.Add(resultProp.Name, resultProp);
            }
        }
    }

    /// <summary>
    /// UpdateFilePropertiesServiceResult
    /// </summary>
    public class UpdateFilePropertiesServiceResult : IProviderResultProperties
    {
        private UpdateFilePropertiesServiceResult(Guid providerId, string providerName, IList<ProviderPropertyResult> resultProperties)
        {
            Id = providerId;
            Name = providerName;
            // There is no null fallback here, unlike the get-properties result. ResultProperties
            // can be null if the caller passes null.
            ResultProperties = resultProperties;
            UpdatedFilePropertyFailureOccurred = false;
            // Seeded empty so the exception constructor and a null filePropsResults both leave a
            // non-null collection.
            UpdatedFileProperties = new List<UpdatedFileProperty>();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="providerId">Identifier of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="providerName">Name of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="filePropsResults">Represents the file property results of updating the properties by
        /// a <see cref="ICoreFilePropertyProvider"/>.
        /// </param>
        /// <param name="resultProperties">Result properties</param>
        public UpdateFilePropertiesServiceResult(Guid providerId, string providerName, IEnumerable<UpdatedFileProperty> filePropsResults, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            // A null argument keeps the empty list from the private constructor.
            if (filePropsResults != null)
            {
                UpdatedFileProperties = filePropsResults;
            }
            // One Failed entry is enough to set the flag, so the scan stops at the first one. This
            // constructor only flags Failed statuses, never exceptions on individual properties.
            foreach (var result in UpdatedFileProperties)
            {
                if (result.Status == OperationStatus.Failed)
                {
                    UpdatedFilePropertyFailureOccurred = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="providerId">Identifier of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="providerName">Name of the <see cref="ICoreFilePropertyProvider"/> that generated these results.</param>
        /// <param name="ex">Represents the exception encountered when invoking a <see cref="ICoreFilePropertyProvider"/>.</param>
        /// <param name="resultProperties">Result properties</param>
        public UpdateFilePropertiesServiceResult(Guid providerId, string providerName, Exception ex, IList<ProviderPropertyResult> resultProperties)
            : this(providerId, providerName, resultProperties)
        {
            // With an exception, UpdatedFileProperties stays empty and
            // UpdatedFilePropertyFailureOccurred stays false. Check Exception separately.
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
        /// Exception, if any was encountered when invoking a <see cref="ICoreFilePropertyProvider"/>.
        /// </summary>
        public Exception Exception { get; }
        /// <summary>
        /// Represents the combined properties returned as part of this <see cref="ICoreFilePropertyProvider"/> executing its UpdateProperty method.
        /// </summary>
        public IEnumerable<UpdatedFileProperty> UpdatedFileProperties { get; }

        /// <summary>
        /// Indicates whether this <see cref="ICoreFilePropertyProvider"/> encountered a failure while attempting to update 
        /// its assigned property.
        /// </summary>
        public bool UpdatedFilePropertyFailureOccurred { get; }

        /// <summary>
        /// Get the global result properties returned by the add-in
        /// </summary>
        public IList<ProviderPropertyResult> ResultProperties { get; }

        /// <summary>
        /// The elapsed time taken for execution
        /// </summary>
        public TimeSpan? ElapsedTime { get; set; }

        internal static UpdateFilePropertiesServiceResult Convert(Guid providerId, string providerName, IUpdateFilePropertiesResult
            contractUpdateFilePropsRes)
        {
            // Provider result properties are converted before the exception branch so they are
            // kept in both outcomes.
            var returnProps = ProviderPropertyResult.Convert(contractUpdateFilePropsRes.ProviderPropertyResults);

            UpdateFilePropertiesServiceResult retValue;
            // If the add-in reports an exception, any per-property results it also returned are
            // dropped.
            if (contractUpdateFilePropsRes.Exception != null)
            {
                retValue = new UpdateFilePropertiesServiceResult(providerId, providerName,
                    contractUpdateFilePropsRes.Exception, returnProps);
            }
            else
            {
                var updatedFilePropertyList = new List<UpdatedFileProperty>();
                if (contractUpdateFilePropsRes.UpdatedFileProperties != null)
                {
                    foreach (var updateFileProp in contractUpdateFilePropsRes.UpdatedFileProperties)
                    {
                        // Each contract entry becomes one core entry, keeping its status,
                        // description and exception, with only the property itself converted.
                        updatedFilePropertyList.Add(new UpdatedFileProperty(
                            FileProperty.Convert(updateFileProp.Property),
                            (OperationStatus)updateFileProp.Status, updateFileProp.Description, updateFileProp.Exception
                        ));
                    }
                }

                retValue = new UpdateFilePropertiesServiceResult(providerId, providerName, updatedFilePropertyList, returnProps);
            }

            return retValue;
        }

        /// <summary>
        /// Adds the global return properties to any custom dictionary being used for aggregation purposes
        /// </summary>
        /// <param name="propertiesDictionary"></param>
        public void AddGlobalReturnPropertiesToDictionary(IDictionary<string, string> propertiesDictionary)
        {
            CurrencyUtil.AddGlobalReturnPropertiesToDictionary(ResultProperties, propertiesDictionary);
        }
    }
}
