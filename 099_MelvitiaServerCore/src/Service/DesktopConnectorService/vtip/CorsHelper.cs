/*
 * Adds CORS headers to every reply of the endpoint it is attached to. As an endpoint behavior, it
 * registers itself as a message inspector in ApplyDispatchBehavior. WCF then calls BeforeSendReply
 * for each outgoing reply, which writes wildcard headers and sets the status of OPTIONS requests
 * to 204 No Content. The request side keeps no state.
 */
using System;
using System.Net;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public class CorsHelper : IDispatchMessageInspector, IEndpointBehavior
    {
        object IDispatchMessageInspector.AfterReceiveRequest(ref Message request, System.ServiceModel.IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
        {
            // Returns null, so BeforeSendReply receives null as correlationState and does not use
            // it.
            return null;
        }

        void IDispatchMessageInspector.BeforeSendReply(ref Message reply, object correlationState)
        {
            // Headers are written through the current web operation context, which belongs to the
            // call being answered.
            WebOperationContext context = WebOperationContext.Current;
            context.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
            context.OutgoingResponse.Headers.Add("Access-Control-Request-Method", "*");
            context.OutgoingResponse.Headers.Add("Access-Control-Allow-Headers", "*");

            // handle uncompleted pre-flight request      
            if (context.IncomingRequest.Method.ToLowerInvariant() == "options")
            {
                // The status is changed only on the reply's httpResponse property; if the reply
                // has none, the OPTIONS reply keeps its status.
                HttpResponseMessageProperty httpSuccessMessage = reply.Properties["httpResponse"] as HttpResponseMessageProperty;
                if (httpSuccessMessage != null)
                {
                    httpSuccessMessage.StatusCode = HttpStatusCode.NoContent;
                }
            }
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
        {
            // Without this registration the inspector is never called and no CORS headers are
            // written.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
        {

        }

        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {

        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {

        }
    }
}
