/*
 * Special-cases a 404 from the drive-info call and reports it as UserDoesNotHaveDriveException
 * with an empty error, without reading the body. Every other status goes through the base class's
 * JSON parsing.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal class GetDriveInfoExceptionMarshaller : DriveMicroServiceExceptionMarshaller
    {
        public override async Task<FluentRestException> GetException(HttpResponseMessage http)
        {
            // Checked first, so a 404 body is never parsed and cannot end up as a parse-failure
            // exception.
            if (http.StatusCode == HttpStatusCode.NotFound)
            {
                return new UserDoesNotHaveDriveException(new DriveMicroServiceError(null, null, null), http);
            }

            return await base.GetException(http).ConfigureAwait(false);
        }
    }
}
