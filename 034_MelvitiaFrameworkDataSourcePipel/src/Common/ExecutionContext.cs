/*
 * Bundles the context of one provider call into a serializable value that is passed to each
 * IBridgeProvider method: the parent window handle, extra key/value instructions, the task,
 * workflow and command ids, and the external application.
 */
using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    [Serializable]
    public struct ExecutionContext
    {
        public ExecutionContext(
            IntPtr parentWindowHandle,
            KeyValuePair[] additionalInstructions,
            Guid taskId,
            ExternalApplicationInfo externalApplicationInfo,
            string commandId,
            Guid workflowId)
        {
            // All six properties are assigned here, and the get-only ones can be set nowhere else.
            // A default(ExecutionContext) therefore has null AdditionalInstructions and CommandId,
            // and Guid.Empty ids.
            this.ParentWindowHandle = parentWindowHandle;
            this.AdditionalInstructions = additionalInstructions;
            this.TaskId = taskId;
            this.ExternalApplicationInfo = externalApplicationInfo;
            this.CommandId = commandId;
            this.WorkflowId = workflowId;
        }

        public IntPtr ParentWindowHandle
        {
            get;
            set;
        }
        public KeyValuePair[] AdditionalInstructions
        {
            get;
        }

        public Guid TaskId
        {
            get;
        }

        public string CommandId
        {
            get;
        }

        public Guid WorkflowId
        {
            get;
        }

        public ExternalApplicationInfo ExternalApplicationInfo
        {
            get;
            set;
        }
    }
}
