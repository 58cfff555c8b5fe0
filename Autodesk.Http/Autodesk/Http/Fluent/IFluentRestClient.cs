using System;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// A client for one service address; each call starts with BuildRequest.
    /// </summary>
    public interface IFluentRestClient : IExtendableFluentRestClient, IDisposable
    {
        RestClientOptions Options { get; }
    }
}
