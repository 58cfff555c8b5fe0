/*
 * Front end for request logging: each call registers the requesting process id with the process
 * manager and hands the request to RequestLogsManager, which queues it for a background thread.
 * RequestData overloads unpack the fields and ignore null input. Dispose passes through to the
 * manager so its thread is stopped.
 */
using System;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    internal sealed class RequestLogger : IRequestLogger, IDisposable
    {
        private readonly IProcessManager _iProcessManager;
        private readonly RequestLogsManager _requestLogsManager;

        public RequestLogger(IProcessManager iProcessManager, CoreLogger coreLogger)
        {
            _iProcessManager = iProcessManager;
            _requestLogsManager = new RequestLogsManager(coreLogger, _iProcessManager);
        }

        /// <summary>
        /// Only registers the process, optionally under an alternate name; no request event is
        /// recorded.
        /// </summary>
        public void Incoming(int idOfRequestingApplication, string alternateProcessName)
        {
            _iProcessManager.Add(idOfRequestingApplication, alternateProcessName);
        }

        public void Incoming(RequestData incomingRequestData)
        {
            if (incomingRequestData == null) return;
            Incoming(incomingRequestData.Source, incomingRequestData.Request, incomingRequestData.Duration, incomingRequestData.RequestError, incomingRequestData.IdOfRequestingApplication);
        }

        public void Incoming(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication)
        {
            // RecordRequest adds the same id again, so each request makes two Add calls for its
            // process.
            _iProcessManager.Add(idOfRequestingApplication);
            _requestLogsManager.RecordIncomingRequest(source, message, duration, error, idOfRequestingApplication);
        }

        public void Outgoing(RequestData outgoingRequestData)
        {
            if (outgoingRequestData == null) return;
            Outgoing(outgoingRequestData.Source, outgoingRequestData.Request, outgoingRequestData.Duration, outgoingRequestData.RequestError, outgoingRequestData.IdOfRequestingApplication);
        }

        public void Outgoing(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication)
        {
            _iProcessManager.Add(idOfRequestingApplication);

            _requestLogsManager.RecordOutgoingRequest(source, message, duration, error, idOfRequestingApplication);
        }

        public void Dispose()
        {
            _requestLogsManager.Dispose();
        }
    }
}
