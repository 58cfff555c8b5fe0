using System;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IRequestLogger : IDisposable
{
    void Incoming(RequestData incomingRequestData);

    void Incoming(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication);

    void Incoming(int idOfRequestingApplication, string alternateProcessName);

    void Outgoing(RequestData outgoingRequestData);

    void Outgoing(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication);
}
