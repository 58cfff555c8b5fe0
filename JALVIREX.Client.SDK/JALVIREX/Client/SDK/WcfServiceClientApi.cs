using System.Collections.Generic;
using System.Linq;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>The sub-APIs of a client that reaches the core through the file operations service.</summary>
    internal sealed class WcfServiceClientApi : IJalvirexFileReferenceApi, IJalvirexFilePropertyApi, IJalvirexConfigurationApi, IJalvirexFrameworkApi
    {
        private readonly IFileOperationsService m_Service;

        public WcfServiceClientApi(IFileOperationsService service)
        {
            m_Service = service;
        }

        public GetReferencesResults GetReferences(string file, IDictionary<string, string> properties, OperationCancellationToken cancellationToken = null, bool goDeep = false)
            => m_Service.GetFileReferences(file, ToProperties(properties), cancellationToken, goDeep);

        public UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, IDictionary<string, string> properties)
            => m_Service.UpdateFileReferences(file, referencesToBeUpdated, ToProperties(properties));

        public GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> properties)
            => m_Service.GetFileProperties(file, ToProperties(properties));

        public UpdateFilePropertiesResult UpdateFileProperties(string file, IEnumerable<FilePropertyIn> propertiesToBeUpdated, IDictionary<string, string> properties)
            => m_Service.UpdateFileProperties(file, propertiesToBeUpdated.ToArray(), ToProperties(properties));

        public ProviderConfig[] GetAllProviders() => m_Service.GetAllProviders();

        public ProviderPropertyConfig[] GetProviderProperties(ProviderPropertyOptions option = ProviderPropertyOptions.None) => m_Service.GetProviderProperties(option);

        public bool UpdateProviderPropertyValue(byte[] propertyId, string value) => m_Service.UpdateProviderPropertyValue(propertyId, value);

        public bool IsCacheEnabled() => m_Service.IsCacheEnabled();

        public void EnableCache() => m_Service.EnableCache();

        public void DisableCache() => m_Service.DisableCache();

        public OperationCancellationResult CancelOperation(OperationCancellationToken token) => m_Service.CancelOperation(token);

        private static Property[] ToProperties(IDictionary<string, string> properties)
            => properties?.Select(p => new Property { Name = p.Key, Value = p.Value }).ToArray();
    }
}
