using System;
using System.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    /// <summary>File property operations of the file operations service.</summary>
    [ServiceContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public interface IFileOperationsPropertyService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        GetFilePropertiesResult GetFileProperties(string file, Property[] properties);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        UpdateFilePropertiesResult UpdateFileProperties(string file, FilePropertyIn[] propertiesToBeUpdated, Property[] properties);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        FilePropertiesConfig[] UpdateFilePropertySupported(string file);

        [Obsolete]
        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        FilePropertyDefinitionResult GetFilePropertyDefinition(string file, string propId, string propSetId, AddIns.Contracts.DataTypeEnum dataType);

        [Obsolete]
        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        FilePropertyDefinitionResult CreateCustomPropertyDefinition(string file, string displayName, AddIns.Contracts.DataTypeEnum dataType);
    }
}
