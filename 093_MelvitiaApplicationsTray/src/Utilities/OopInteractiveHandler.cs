/*
 * Answers interactive prompts without a local user. Overwrite, delete, pending-task and
 * authentication questions get fixed answers, and ShowMessage does nothing. Folder selection,
 * yes/no questions, project-file lookup and test logging are sent to another process through a
 * named-pipe service client. Each of those calls builds a new client from the fixed endpoint and
 * namespace and disposes it when the call ends. Exit requests go to the injected application
 * events invoker.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Autodesk.Common.Windows.ServiceModel;
    using Melvitia.Applications.Tray.Implementations;
    using Melvitia.Applications.Tray.Interfaces;
    using Melvitia.Applications.Tray.OOPInteractiveHandlerService;
    using Melvitia.Applications.Tray.Utilities.Logging;
    using Melvitia.Branding.Properties;
    using Melvitia.Common.Contracts.Currency;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.Common.Utilities.Net;
    using Melvitia.Server.Core;
    using Melvitia.Server.Core.Exceptions;

    internal sealed class OopInteractiveHandler :
        Melvitia.Server.Core.IInteractive,
        Melvitia.Common.Contracts.Interfaces.IInteractive,
        ITestFrameworkLogger
    {
        /// <summary>
        /// The invoker is not null-checked here, so InvokeExit has to allow for a null value.
        /// </summary>
        private readonly IApplicationEventsInvoker _applicationEventsInvoker;
        private readonly string _namespace;
        private readonly string _endpoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="OopInteractiveHandler"/> class.
        /// </summary>
        /// <param name="applicationEventsInvoker">applicationEventsInvoker</param>
        public OopInteractiveHandler(IApplicationEventsInvoker applicationEventsInvoker)
        {
            this._applicationEventsInvoker = applicationEventsInvoker;
            // CreateClient uses the endpoint both for the binding details and for the address, so
            // both always name the same pipe.
            this._namespace = "http://schemas.vendor.example/ws/2015/08/25/Testing";
            this._endpoint = "net.pipe://localhost/Autodesk/Melvitia/OOPInteractiveHandler/test1";
        }

        /// <inheritdoc/>
        public CopyFileOption ShouldOverwriteExistingFiles(IntPtr parentWindowHandle, bool hasReferences)
        {
            // All files are copied whatever the window handle or hasReferences is.
            return CopyFileOption.CopyAllFiles;
        }

        /// <inheritdoc/>
        public PendingTasksOption DeletePendingTasksOrContinue()
        {
            // Answered without a prompt, like the other delete questions.
            return PendingTasksOption.DeleteFile;
        }

        /// <inheritdoc/>
        public void ShowMessage(IntPtr parentWindowHandle, string? caption, string text, bool allowCancel = false, IconOption iconOption = IconOption.Information)
        {
            // The out-of-process service has no message prompt; nothing is shown.
        }

        /// <inheritdoc/>
        public bool ShouldDeleteSelection(IntPtr parentWindowHandle, ConnectivityState connectivityState)
        {
            // The answer is yes whatever the connectivity state is.
            return true;
        }

        /// <inheritdoc/>
        public void InvokeExit(ExitException exception, string source, bool isManualExit)
        {
            // If the invoker is null, the exit is not signalled and no exception is thrown.
            var handler = this._applicationEventsInvoker;
            handler?.InvokeExiting(exception, source, isManualExit);
        }

        /// <inheritdoc />
        public string SelectFolder(IntPtr parentWindowHandle, bool isModal = true)
        {
            // The using declaration disposes the client when the method returns, after the reply
            // has been read.
            using var client = this.CreateClient();
            return client.SelectFolder();
        }

        /// <inheritdoc />
        public bool AskYesNoQuestion(
            IntPtr parentWindowHandle,
            string caption,
            string instruction,
            string text,
            IconOption iconOption = IconOption.Question)
        {
            using var client = this.CreateClient();
            // Only the caption, instruction and text are sent; the window handle and icon option
            // are not sent to the other process.
            return client.AskYesNoQuestion(caption, instruction, text);
        }

        /// <inheritdoc />
        public string GetInventorProjectFile(IntPtr parentWindowHandle)
        {
            using var client = this.CreateClient();
            // Unlike the other forwarded calls, this one sends the parent window handle across the
            // pipe.
            return client.GetInventorProjectFile(parentWindowHandle);
        }

        /// <inheritdoc />
        public bool EnsureSsoAuthentication(IntPtr parentWindowHandle)
        {
            // No single sign-on check is made; the method always reports success.
            return true;
        }

        /// <inheritdoc />
        public ProxyWrapper GetDownloadProxyWrapper()
        {
            // A new wrapper is made on each call, with the product name and the proxy prompt text
            // from resources.
            return new ProxyWrapper(
                30,
                Resources.ProductName,
                Melvitia.Applications.Tray.Properties.Resources.ProxyPromptText);
        }

        public void LogForTest(KeyValuePair<string, string>[] keyValuePairs)
        {
            // The pipe call runs inside a Task.Run task, and that task is passed to
            // AwaitTaskToPropagateExceptions.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Only a faulted communication object is caught; any other exception leaves
                    // the task faulted.
                    using var client = this.CreateClient();
                    client.LogForTest(keyValuePairs);
                }
                catch (CommunicationObjectFaultedException)
                {
                    // Out-of-process server likely closed it's connection early which is expected.
                }
            }).AwaitTaskToPropagateExceptions();
        }

        /// <inheritdoc />
        public bool IsAuthenticated()
        {
            // This always returns true; no session state is checked.
            return true;
        }

        /// <summary>
        /// Creates a OOP Interactive Handler Service client.
        /// </summary>
        /// <returns>OOPInteractiveHandlerServiceClient</returns>
        private OOPInteractiveHandlerServiceClient CreateClient()
        {
            // A new named-pipe binding with transport security is built on every call, so no
            // client or channel is reused between calls.
            var binding = new NetNamedPipeServiceBindingDetails(
                this._endpoint,
                this._namespace,
                NetNamedPipeSecurityMode.Transport).CreateBinding();

            var endpointAddress = new EndpointAddress(this._endpoint);

            // The caller owns the returned client and must dispose it, which each caller in this
            // class does with a using declaration.
            return new OOPInteractiveHandlerServiceClient(binding, endpointAddress);
        }
    }
}
