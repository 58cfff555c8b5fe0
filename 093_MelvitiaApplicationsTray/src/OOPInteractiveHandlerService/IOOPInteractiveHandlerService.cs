namespace Melvitia.Applications.Tray.OOPInteractiveHandlerService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OOPInteractiveHandlerService.IOOPInteractiveHandlerService")]
    public interface IOOPInteractiveHandlerService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/AskYesNoQuestion", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/AskYesNoQuestionResponse")]
        bool AskYesNoQuestion(string caption, string instruction, string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/AskYesNoQuestion", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/AskYesNoQuestionResponse")]
        System.Threading.Tasks.Task<bool> AskYesNoQuestionAsync(string caption, string instruction, string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/SelectFolder", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/SelectFolderResponse")]
        string SelectFolder();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/SelectFolder", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/SelectFolderResponse")]
        System.Threading.Tasks.Task<string> SelectFolderAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/LogForTest", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/LogForTestResponse")]
        void LogForTest(System.Collections.Generic.KeyValuePair<string, string>[] keyValuePairs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/LogForTest", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/LogForTestResponse")]
        System.Threading.Tasks.Task LogForTestAsync(System.Collections.Generic.KeyValuePair<string, string>[] keyValuePairs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/GetInventorProjectFile", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/GetInventorProjectFileResponse")]
        string GetInventorProjectFile(System.IntPtr parentWindowHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOOPInteractiveHandlerService/GetInventorProjectFile", ReplyAction="http://tempuri.org/IOOPInteractiveHandlerService/GetInventorProjectFileResponse")]
        System.Threading.Tasks.Task<string> GetInventorProjectFileAsync(System.IntPtr parentWindowHandle);
    }
}
