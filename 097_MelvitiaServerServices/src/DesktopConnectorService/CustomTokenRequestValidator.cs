using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Services.DesktopConnectorService
{
    /// <summary>
    /// Checks the Token header, port and expiry only on web-programming-model requests; every other
    /// request passes through untouched.
    /// </summary>
    internal class CustomTokenRequestValidator : IRequestValidator
    {
        private readonly DesktopConnectorWebServiceInfo _desktopConnectorWebService;

        internal CustomTokenRequestValidator(
            DesktopConnectorWebServiceInfo desktopConnectorWebServiceInfo
        ) {
            _desktopConnectorWebService = desktopConnectorWebServiceInfo;
        }

        public void Validate(
            OperationContext? operationContext,
            WebOperationContext? webOperationContext
        ) {
            // NOTE:
            // The assumption here is that this validator is only ever called
            // for requests implemented via WCF web programming model (which is the API web endpoint),
            // not for the pipe, nor for WCF SOAP endpoints.
            // But even it is somehow called for some other case it will just do nothing because there are null checks.
            var webOperationRequestContext = webOperationContext?.IncomingRequest;
            if (webOperationRequestContext != null)
            {
                var requestToken = webOperationRequestContext.Headers?.Get("Token");
                if (string.IsNullOrEmpty(requestToken))
                {
                    // A missing or empty token is answered with 400 and never reaches the
                    // comparison step.
                    throw new WebFaultException(HttpStatusCode.BadRequest);
                }

                // A request arriving on a port other than the registered web endpoint gets 404, so
                // that endpoint's token is accepted only on its own port.
                var currentRequest = webOperationRequestContext.UriTemplateMatch.BaseUri;
                if (_desktopConnectorWebService.Endpoint.Port != currentRequest.Port)
                {
                    throw new WebFaultException(HttpStatusCode.NotFound);
                }

                // The token is valid only for the process that created it during the DC Service initialization.
                if (!_desktopConnectorWebService.Token.Equals(requestToken, StringComparison.Ordinal) ||
                    DateTime.Now > _desktopConnectorWebService.TokenValidUntil)
                {
                    // The token must match exactly, case included, and is rejected once local time
                    // passes TokenValidUntil.
                    throw new WebFaultException(HttpStatusCode.Unauthorized);
                }
            }
        }
    }
}
