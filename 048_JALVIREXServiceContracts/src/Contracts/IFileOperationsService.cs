using System.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    /// <summary>The whole file operations service: every operation family and cancelling a running operation.</summary>
    [ServiceContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public interface IFileOperationsService : IFileOperationsReferenceService, IFileOperationsPropertyService,
        IFileOperationsConfigurationService, IFileOperationsFrameworkService
    {
        [OperationContract]
        OperationCancellationResult CancelOperation(OperationCancellationToken token);
    }
}
