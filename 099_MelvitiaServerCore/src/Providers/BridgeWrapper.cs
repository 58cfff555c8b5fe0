/*
 * Wraps a data-source bridge so that each forwarded call goes through RetryableProviderCall. If a
 * call throws a RemotingException, the wrapper shows a tray warning, writes a trace log, asks the
 * injected repairer to repair it, and then repeats the call once. Any other failure, or a failure
 * during the repair or the retry, is rethrown as a BridgeException whose message starts from the
 * Token name. Each lambda reads the Bridge property at the moment it runs, so the retry uses
 * whatever Bridge holds after the repair. GetLocalState adds a follow-up call on the workspace
 * provider, and Shutdown stops the add-in process only when the session is not ending.
 */
using System;
using System.AddIn.Hosting;
using System.Globalization;
using System.Runtime.Remoting;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    internal class BridgeWrapper : IBridgeWrapper, IDataSourceBridge
    {
        /// <summary>
        /// The repairer receives this wrapper itself when a remoting failure occurs. The
        /// constructor rejects null for it.
        /// </summary>
        private readonly IProviderRepairer _repairer;

        /// <summary>
        /// Process is only touched by Shutdown. Token is read whenever a failure is reported, so it
        /// must be set before any forwarded call can fail.
        /// </summary>
        public AddInProcess Process { get; set; }
        public AddInToken Token { get; set; }
        public IDataSourceBridge Bridge { get; set; }

        public BridgeWrapper(IDataSourceBridge bridge, IProviderRepairer repairer)
        {
            if (bridge == null)
                throw new ArgumentNullException("bridge");
            Bridge = bridge;
            _repairer = repairer ?? throw new ArgumentNullException("repairer");
        }

        public void InitializeBridge(ExecutionContext executionContext, ILogger logger)
        {
            // With no extra format arguments, "{0}" is filled with Token.Name alone, so the
            // resulting BridgeException message is just the provider name.
            RetryableProviderCall(executionContext, () => Bridge.InitializeBridge(executionContext, logger), "{0}");
        }

        public bool SupportsProviders(ExecutionContext executionContext, BridgeProviderInformation source, BridgeProviderInformation destination, BridgeOperation bridgeOperation)
        {
            return RetryableProviderCall(executionContext, () => Bridge.SupportsProviders(executionContext, source, destination, bridgeOperation), "{0}");
        }

        public ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadableItem[] items)
        {
            return RetryableProviderCall(executionContext, () => Bridge.ShouldUploadItems(executionContext, source, destination, relationship, items), "{0}");
        }

        public void UploadCompleted(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadedItem[] items)
        {
            RetryableProviderCall(executionContext, () => Bridge.UploadCompleted(executionContext, source, destination, relationship, items), "{0}");
        }

        public LocalState GetLocalState(ExecutionContext executionContext, IBridgeProvider primaryProvider, Item primaryItem, IBridgeProvider workspaceProvider, Item workspaceItem)
        {
            LocalState ret = RetryableProviderCall(executionContext, () => Bridge.GetLocalState(executionContext, primaryProvider, primaryItem, workspaceProvider, workspaceItem), "{0}");

            // For a Conflict or Modified result, the workspace provider is told to update its
            // offline availability filter time for the item's relative path. This call runs
            // outside the retry wrapper, so its exceptions propagate unchanged.
            if (ret == LocalState.Conflict || ret == LocalState.Modified)
            {
                workspaceProvider.ExecuteMethod(executionContext, "UpdateOfflineAvailabilityFilterTime", new KeyValuePair[]
                {
                    new KeyValuePair("RelativePath", workspaceItem.RelativePath.Value)
                });
            }
            return ret;
        }

        public void Shutdown(bool sessionEnding)
        {
            // When the session is ending, the process is left alone. A null Process is skipped in
            // either case.
            if (!sessionEnding)
            {
                Process?.Shutdown();
            }
        }

        /// <summary>
        /// The inner try handles only remoting failures. The outer catch turns everything else into
        /// a BridgeException, including errors from the repair step and a second RemotingException
        /// from the retry.
        /// </summary>
        private T RetryableProviderCall<T>(ExecutionContext executionContext, Func<T> action, string exceptionMessage, params object[] exceptionFormatArgs)
        {
            try
            {
                try
                {
                    return action();
                }
                catch (RemotingException ex)
                {
                    string msg = string.Format(CultureInfo.CurrentCulture, Resources.RemotingExceptionRetry, Token.Name, action.Method);
                    TrayNotifier.ShowBalloonDebug(msg, TrayNotifier.PostType.Warning);
                    Utils.Logging.Logger?.Log(LogType.Trace, new[] { "CoreProviders" }, null, ex, "Remoting exception for provider {ProviderName}.  Retrying call {MethodName}.", Token.Name, action.Method.Name);

                    // The repair runs before the single retry. It gets a fresh
                    // CoreExecutionContext built from the caller's context.
                    this._repairer.RepairBridge(new CoreExecutionContext(executionContext), this);

                    // There is only one retry. If it fails, the exception goes to the outer catch
                    // and is not retried again.
                    return action();
                }
            }
            catch (Exception ex)
            {
                // Token.Name is inserted at index 0, so it fills {0} and the caller's own
                // arguments start at {1}. For example, with args ["x"], the message "{0} failed on
                // {1}" becomes "<token name> failed on x".
                var args = new System.Collections.Generic.List<object>(exceptionFormatArgs);
                args.Insert(0, Token.Name);
                throw new BridgeException(string.Format(CultureInfo.CurrentCulture, exceptionMessage, args.ToArray()), ex);
            }
        }

        private void RetryableProviderCall(ExecutionContext executionContext, Action action, string exceptionMessage, params object[] exceptionFormatArgs)
        {
            // Adapts a void action to the generic overload by returning a dummy true, so both
            // shapes share the same retry and wrapping logic.
            RetryableProviderCall(executionContext, () => { action(); return true; }, exceptionMessage, exceptionFormatArgs);
        }

    }
}
