using System;
using System.Diagnostics;
using System.ServiceModel;

namespace Melvitia.Applications.AppHandler
{
    internal static class ServiceModelExtensions
    {
        /// <summary>
        /// Gets the operation context scope with process id header.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="service">The service.</param>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static OperationContextScope GetOperationContextScopeWithProcessIdHeader<T>(this ClientBase<T> service, Uri uri) where T : class
        {
            // The scope must exist before OperationContext.Current is used, because the header is
            // added to the context it installs.
            var scope = new OperationContextScope((IContextChannel)service.InnerChannel);
            var messageHeader = new MessageHeader<int>(Process.GetCurrentProcess().Id);
            // The header is named ProcId, and the given URI becomes its namespace, so the service
            // can read the sender's process id.
            var contextHeader = messageHeader.GetUntypedHeader(@"ProcId", uri.AbsoluteUri);
            OperationContext.Current.OutgoingMessageHeaders.Add(contextHeader);

            return scope;
        }
    }
}
