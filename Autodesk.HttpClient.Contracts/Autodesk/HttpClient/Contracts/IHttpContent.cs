using System;
using System.Threading.Tasks;

namespace Autodesk.HttpClient.Contracts
{
    public interface IHttpContent : IDisposable
    {
        Task<string> ReadAsStringAsync();
    }
}
