using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// What the host tells a provider about one call: the window it may show UI on, the command and
    /// workflow it belongs to and extra instructions, plus the host and data-source information the
    /// request IDs are built from.
    /// </summary>
    public class ExecutionContext
    {
        public ExecutionContext()
            : this(IntPtr.Zero, null, Guid.Empty, null)
        {
        }

        public ExecutionContext(IntPtr parentWindowHandle, string commandId, Guid workflowId, IEnumerable<StringProperty> additionalInstructions)
        {
            ParentWindowHandle = parentWindowHandle;
            CommandId = commandId;
            WorkflowId = workflowId;
            AdditionalInstructions = additionalInstructions?.ToArray() ?? Array.Empty<StringProperty>();
        }

        internal ExecutionContext(HostInformation hostInformation, DataSourceInstanceInformation dataSourceInstanceInformation, ProviderViews.ExecutionContext executionContext)
            : this(executionContext.ParentWindowHandle, executionContext.CommandId, executionContext.WorkflowId, executionContext.AdditionalInstructions?.ToAPI())
        {
            HostInformation = hostInformation;
            DataSourceInstanceInformation = dataSourceInstanceInformation;
            TaskId = executionContext.TaskId;
            ExternalApplication = executionContext.ExternalApplicationInfo.ToAPI();
        }

        public IntPtr ParentWindowHandle { get; }

        public bool CanShowGui => ParentWindowHandle != IntPtr.Zero;

        public string CommandId { get; }

        public Guid WorkflowId { get; }

        public Guid TaskId { get; }

        public ExternalApplicationInformation ExternalApplication { get; }

        public IEnumerable<StringProperty> AdditionalInstructions { get; }

        internal HostInformation HostInformation { get; }

        internal DataSourceInstanceInformation DataSourceInstanceInformation { get; }

        public StringProperty GetAdditionalInstructionsPropertyByName(string name)
        {
            return AdditionalInstructions.FirstOrDefault(p => string.Equals(p?.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool GetAdditionalInstructionsBooleanPropertyByName(string name, bool defaultValue = false)
        {
            var property = GetAdditionalInstructionsPropertyByName(name);
            return property != null && bool.TryParse(property.Value, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// A request ID for one call to a service: the data source's ID, the workflow and a new
        /// part for the call, each made of the characters a client token allows.
        /// </summary>
        public string GetRequestId()
        {
            var parts = new List<string>();
            var dataSource = DataSourceInstanceInformation?.RequestId;
            if (!string.IsNullOrEmpty(dataSource))
            {
                parts.Add(dataSource);
            }

            if (WorkflowId != Guid.Empty)
            {
                parts.Add("WF-" + WorkflowId.ToString("N"));
            }

            parts.Add("RQ-" + Guid.NewGuid().ToString("N"));
            return string.Join("_", parts);
        }

        /// <summary>Keeps letters, digits and dots; every other character is dropped.</summary>
        public static string ConvertToValidRequestIdString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.')
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        internal ProviderViews.ExecutionContext ToProviderViews()
        {
            return new ProviderViews.ExecutionContext(ParentWindowHandle, CommandId, WorkflowId, AdditionalInstructions.ToProviderViews());
        }
    }
}
