using System.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Provider configuration operations of the file operations service.</summary>
    [ServiceContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public interface IFileOperationsConfigurationService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        ProviderPropertyConfig[] GetAllProviderProperties();

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        ProviderConfig[] GetAllProviders();

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        string GetJalvirexVersion();

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        ProviderPropertyConfig[] GetProviderProperties(ProviderPropertyOptions option);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        ProviderPropertyConfig GetProviderPropertyById(byte[] id);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        ProviderConfig GetProvidersById(byte[] id);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        string GetServerConfigurationFile();

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        string GetServerLogPath();

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        bool UpdateProvider(ProviderConfig providerCfg);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        bool UpdateProviderPropertyValue(byte[] propertyId, string value);
    }
}
