/*
 * Turns a WebException from a storage request into a Result with a numeric code and a readable
 * description. The HTTP status of the response picks one of the fixed message strings below, and
 * the upload flag changes only the conflict text. Any status without its own case falls to the
 * generic internal-failure message.
 */
using System;
using Autodesk.Model.Results;
using System.Net;

namespace Autodesk.Data.Model
{
    public static class HTTPErrorMessages
    {
        public static Result HandleWebException(WebException wex,bool isUpload=false)
        {
            Result result = new Result();
            // No response object means no status was received, so the result reports 500 with the
            // cancelled message instead of reading a status.
            if(wex.Response == null)
            {
                result.Code = (long)HttpStatusCode.InternalServerError;
                result.Description = "The request was cancelled.";
                return result;
            }
            result.Code = (long)(wex.Response as HttpWebResponse).StatusCode;
            switch (result.Code)
            {
                case (long)HttpStatusCode.BadRequest:
                    result.Description = ERROR_400;
                    break;
                case (long)HttpStatusCode.Unauthorized:
                    result.Description = ERROR_401;
                    break;
                case (long)HttpStatusCode.Forbidden:
                    result.Description = ERROR_403;
                    break;
                case (long)HttpStatusCode.NotFound:
                    result.Description = ERROR_404;
                    break;
                case (long)HttpStatusCode.Conflict:
                    result.Description = ERROR_409;
                    // Uploads report 409 with their own text, e.g. HandleWebException(wex, true)
                    // on a conflict gives ERROR_409_UPLOAD.
                    if (isUpload) result.Description = ERROR_409_UPLOAD;
                    break;
                case (long)HttpStatusCode.RequestedRangeNotSatisfiable:
                    result.Description = ERROR_416;
                    break;
                // 429 is matched as a plain number, not through an HttpStatusCode member.
                case 429:
                    result.Description = ERROR_429;
                    break;
                // Every other code keeps its real value in Code, e.g. 502 stays 502, but takes the
                // 500 description.
                default:
                    result.Description = ERROR_500;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Public, non-readonly statics, so callers can replace any message text at run time.
        /// </summary>
        public static string ERROR_400 = "The request could not be understood by the server due to malformed syntax or missing request headers.  The client SHOULD NOT repeat the request without modification.";
        public static string ERROR_401 = "The supplied authorization header was not valid or the supplied token scope was not acceptable.  Verify authentication and try again.";
        public static string ERROR_403 = "The authorization was successfully validated but access is not granted.  Do not try again unless you resolve permissions first.";
        public static string ERROR_404 = "Bucket or object does not exist.";
        public static string ERROR_409 = "A conflict has occurred, provided key already exists.";
        public static string ERROR_409_UPLOAD = "Unable to persist data.";
        public static string ERROR_416 = "Invalid Content-Range header or overlapping ranges.";
        public static string ERROR_429 = "Server is busy.  Please retry after some time.";
        public static string ERROR_500 = "Internal failure while processing the request.";
    }

}
