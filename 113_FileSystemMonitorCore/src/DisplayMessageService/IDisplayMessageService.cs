namespace FileSystemMonitor.Core.DisplayMessageService
{
    /// <summary>
    /// The display-message viewer's service contract, as its generated client calls it.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService", ConfigurationName = "DisplayMessageService.IDisplayMessageService")]
    public interface IDisplayMessageService
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/Ping", ReplyAction = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/PingResponse")]
        bool Ping();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/Ping", ReplyAction = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/PingResponse")]
        System.Threading.Tasks.Task<bool> PingAsync();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/SendDisplayMessageToViewer", ReplyAction = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/SendDisplayMessageToViewerResponse")]
        void SendDisplayMessageToViewer(DisplayMessage displayMessage);

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/SendDisplayMessageToViewer", ReplyAction = "http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService/IDisplayMessageService/SendDisplayMessageToViewerResponse")]
        System.Threading.Tasks.Task SendDisplayMessageToViewerAsync(DisplayMessage displayMessage);
    }
}
