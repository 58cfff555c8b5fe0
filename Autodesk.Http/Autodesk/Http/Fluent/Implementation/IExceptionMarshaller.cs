using System.Net.Http;
using System.Threading.Tasks;

namespace Autodesk.Http.Fluent.Implementation
{
    /// <summary>
    /// Turns a failed response into the exception a client throws.
    /// </summary>
    public interface IExceptionMarshaller
    {
        Task<FluentRestException> GetException(HttpResponseMessage http);
    }
}
