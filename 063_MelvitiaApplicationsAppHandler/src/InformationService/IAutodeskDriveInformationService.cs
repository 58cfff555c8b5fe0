namespace Melvitia.Applications.AppHandler.InformationService {

    /// <summary>
    /// The information service contract the client calls: whether the tray runs and which versions it serves.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace=AutodeskDriveInformationServiceClient.Namespace, ConfigurationName="InformationService.IAutodeskDriveInformationService")]
    internal interface IAutodeskDriveInformationService {

        [System.ServiceModel.OperationContractAttribute(Action=AutodeskDriveInformationServiceClient.Namespace + "/IAutodeskDriveInformationService/Discover", ReplyAction=AutodeskDriveInformationServiceClient.Namespace + "/IAutodeskDriveInformationService/DiscoverResponse")]
        AutodeskDriveServiceInformation Discover();

        [System.ServiceModel.OperationContractAttribute(Action=AutodeskDriveInformationServiceClient.Namespace + "/IAutodeskDriveInformationService/Discover", ReplyAction=AutodeskDriveInformationServiceClient.Namespace + "/IAutodeskDriveInformationService/DiscoverResponse")]
        System.Threading.Tasks.Task<AutodeskDriveServiceInformation> DiscoverAsync();
    }
}
