/*
 * Describes an uploaded object with the same GetObjectInfoResponse type that GetObjectInfoResult
 * uses, built from the Description text after Code and Description are copied.
 */
using Autodesk.Data.Model.Response;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of UploadObject call.
    /// </summary>
    public class UploadObjectResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public GetObjectInfoResponse Object;
        public UploadObjectResult() { }
        public UploadObjectResult(Result objResult)
        {
            Code = objResult.Code;
            Description = objResult.Description;
            try
            {
                // If the response constructor throws, the error is swallowed and Object stays
                // null.
                Object = new GetObjectInfoResponse(objResult.Description);
            }
            catch (Exception) { }
        }
    }
}
