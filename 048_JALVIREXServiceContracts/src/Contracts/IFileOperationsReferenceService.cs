using System.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Reference operations of the file operations service.</summary>
    [ServiceContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public interface IFileOperationsReferenceService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        GetReferencesResults GetFileReferences(string file, Property[] properties, OperationCancellationToken cancellationToken, bool goDeep);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, Property[] properties);

        [OperationContract]
        [FaultContract(typeof(ServiceException))]
        FileReferencesConfig[] UpdateFileReferenceSupported(string file);
    }
}
