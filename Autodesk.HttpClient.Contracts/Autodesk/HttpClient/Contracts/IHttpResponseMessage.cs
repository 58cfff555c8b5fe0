using System;

namespace Autodesk.HttpClient.Contracts
{
    public interface IHttpResponseMessage : IDisposable
    {
        IHttpContent Content { get; }
    }
}
