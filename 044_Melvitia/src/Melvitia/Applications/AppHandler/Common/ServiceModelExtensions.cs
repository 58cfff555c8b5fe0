/*
 * Makes a new operation context current on the client's channel and adds a ProcId header carrying
 * this process id in the given namespace. Calls made before the returned scope is disposed carry
 * that header.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Melvitia.Applications.AppHandler.Common
{
    internal static class ServiceModelExtensions
    {
        public static OperationContextScope GetOperationContextScopeWithProcessIdHeader<T>(this ClientBase<T> service, Uri uri) where T : class
        {
            var scope = new OperationContextScope((IContextChannel)service.InnerChannel);
            var procIdHeader = new MessageHeader<int>(Process.GetCurrentProcess().Id).GetUntypedHeader("ProcId", uri.AbsoluteUri);
            OperationContext.Current.OutgoingMessageHeaders.Add(procIdHeader);
            return scope;
        }
    }
}
