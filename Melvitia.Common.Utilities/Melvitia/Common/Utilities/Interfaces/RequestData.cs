using System;

namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>One request between processes, as the request log records it.</summary>
public sealed class RequestData
{
    public RequestData(string source, string request, TimeSpan? duration, Exception? requestError, int idOfRequestingApplication)
    {
        Source = source;
        Request = request;
        Duration = duration;
        RequestError = requestError;
        IdOfRequestingApplication = idOfRequestingApplication;
    }

    public string Source { get; }

    public string Request { get; }

    public TimeSpan? Duration { get; }

    public Exception? RequestError { get; }

    public int IdOfRequestingApplication { get; }
}
