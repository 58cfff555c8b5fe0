using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.OOPInteractiveHandlerService {
    [DebuggerStepThroughAttribute]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OOPInteractiveHandlerServiceClient : System.ServiceModel.ClientBase<IOOPInteractiveHandlerService>, IOOPInteractiveHandlerService {
        public OOPInteractiveHandlerServiceClient() {
        }

        public OOPInteractiveHandlerServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) {
        }

        public OOPInteractiveHandlerServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public OOPInteractiveHandlerServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public OOPInteractiveHandlerServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
        }

        public bool AskYesNoQuestion(string caption, string instruction, string text) {
            return base.Channel.AskYesNoQuestion(caption, instruction, text);
        }

        public Task<bool> AskYesNoQuestionAsync(string caption, string instruction, string text) {
            return base.Channel.AskYesNoQuestionAsync(caption, instruction, text);
        }

        public string SelectFolder() {
            return base.Channel.SelectFolder();
        }

        public Task<string> SelectFolderAsync() {
            return base.Channel.SelectFolderAsync();
        }

        public void LogForTest(KeyValuePair<string, string>[] keyValuePairs) {
            base.Channel.LogForTest(keyValuePairs);
        }

        public Task LogForTestAsync(KeyValuePair<string, string>[] keyValuePairs) {
            return base.Channel.LogForTestAsync(keyValuePairs);
        }

        public string? GetInventorProjectFile(IntPtr parentWindowHandle) {
            return base.Channel.GetInventorProjectFile(parentWindowHandle);
        }

        public Task<string?> GetInventorProjectFileAsync(IntPtr parentWindowHandle) {
            return base.Channel.GetInventorProjectFileAsync(parentWindowHandle);
        }
    }
}
